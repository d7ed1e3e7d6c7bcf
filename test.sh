ids=$(seq 400 -1 386 | sed 's/.*/ID:& Name:cn/')
for run in 1 2; do
    [ "$(dotnet run --project src/ConsoleDB | tail -n 32)" = "统计总行数:400
$ids
读取的行数为:400
$ids" ] || { echo "0 passed, 1 failed"; exit 1; }
done
echo "1 passed, 0 failed"
