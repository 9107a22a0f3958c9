// Sends the daily closure through the closure library, as a .NET program that uses it does:
//   dotnet run example/closure.cs -- 127.0.0.1 9100
#:project ../Fenmenia.BookingFor.CustomDLL/Fenmenia.BookingFor.CustomDLL.csproj

using Fenmenia.BookingFor.CustomDLL;

CustomDllOperations.SendClosure(args[0], int.Parse(args[1]));
