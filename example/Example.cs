/*
 * Copies each standard-input line to the log; arguments give its path and append flag.
 */
#:project ../src/DSShared.csproj
using System;
using DSShared;

LogFile.SetLogFilePath(args.Length > 0 ? args[0] : null, args.Length > 1 && args[1] == "append");
string? line;
while ((line = Console.ReadLine()) != null) {
    LogFile.WriteLine(line);
}
