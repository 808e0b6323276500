// Stand-in for the phone that hosts the app, and the app's start. Run it against the server:
//   dotnet run --project stubs/Phone -- http://127.0.0.1:5080
// then type commands, one a line: show, menu, type NAME TEXT, focus NAME, tap NAME, toggle NAME,
// pick NAME N, scroll NAME, back, wait SECONDS, sleep, resume. End of input ends the phone.
using System;

namespace Phone
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Console.OutputEncoding = System.Text.Encoding.UTF8;
            var output = Console.Out;
            var phone = new Phone(output);
            phone.Start(args.Length > 0 ? args[0] : null);
            string line;
            while ((line = Console.ReadLine()) != null)
                phone.Execute(line);
            output.Flush();
        }
    }
}
