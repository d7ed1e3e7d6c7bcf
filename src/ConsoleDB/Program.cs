/*
 * Drops and recreates table tab1 through a DbHelp opened with "local", then times inserting maxRow
 * rows inside a transaction against the same inserts without one, printing elapsed seconds for
 * each. It then reads the rows back on the same DbHelp instance through a count, a top-N query and
 * offset-and-size calls, printing IDs and names.
 */
namespace 数据库封装类 {
    using System;
    using Core.DB;


    internal class Program {
        private static void Main(string[] args) {
            int maxRow = 200;

            var db = new DbHelp("local");
            // The existence check lets the drop run on a first use without failing when tab1 is
            // absent.
            db.ExecuteNonQuery(@"if exists ( select * from SysObjects where name = 'tab1' and xtype='u')
drop table tab1");
            db.ExecuteNonQuery(@"
create table tab1 (
[ID] [int] IDENTITY(1,1) NOT NULL,
[Name] [nvarchar](max) NULL,
[Home] [nvarchar](max) NULL,
)");
            Console.WriteLine("{0} 创建表完成", DateTime.Now);
            var start = DateTime.Now;
            // Both loops insert the same row maxRow times, so the two timings differ only by the
            // transaction; with maxRow at 200 the table ends with 400 rows.
            db.BeginTransation();
            for (var i = 0; i < maxRow; i++) {
                db["Name"] = "cn";
                db["Home"] = "china";
                db.ExecuteNonQuery("insert into tab1 (Name,Home) values (@Name,@Home)");
            }
            db.Commit();
            Console.WriteLine("使用事务批量插入:{0}", (DateTime.Now - start).TotalSeconds);
            start = DateTime.Now;
            for (var i = 0; i < maxRow; i++) {
                db["Name"] = "cn";
                db["Home"] = "china";
                db.ExecuteNonQuery("insert into tab1 (Name,Home) values (@Name,@Home)");
            }
            Console.WriteLine("批量插入:{0}", (DateTime.Now - start).TotalSeconds);

            var rowCount = db.Count("Select Count(*) from tab1");
            Console.WriteLine("统计总行数:{0}", rowCount);
            db["PageEnd"] = 10;
            var table = db.ExecuteSql(@" Select top (@PageEnd) ROW_NUMBER() over (order by ID desc) RN , * from tab1 ");

            // rowCount is overwritten here by the out argument, replacing the earlier Count
            // result.
            table = db.ExecuteSql("Select * from tab1 order by ID desc", 0, 15, out rowCount);
            using (var reader = db.ExecuteReader("Select * from tab1 order by ID desc", 0, 15)) {
                while (reader.Read()) {
                    Console.WriteLine("ID:{0} Name:{1}", reader["ID"], reader["Name"]);
                }
            }
            using (var reader = db.ExecuteReader("Select * from tab1 order by ID desc", 0, 15, out rowCount)) {
                Console.WriteLine("读取的行数为:{0}", rowCount);
                while (reader.Read()) {
                    Console.WriteLine("ID:{0} Name:{1}", reader["ID"], reader["Name"]);
                }
            }
        }
    }
}
