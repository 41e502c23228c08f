// Stand-in for the phone's SendLightMail.exe: "sends" the message by appending it to outbox.txt
// in its own folder. Called as `SendLightMail.exe *900 <file>`, where <file> (Shift_JIS, line 1
// the recipient, line 2 the subject, the rest the body) lies in its own folder too.
// Exit code 0: sent; 2: not sent (the reason is printed).
using System;
using System.IO;
using System.Reflection;
using System.Text;

namespace SendLightMail
{
    static class Program
    {
        static int Main(string[] args)
        {
            string dir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: SendLightMail.exe *900 <file>");
                return 2;
            }
            try
            {
                string[] lines = File.ReadAllLines(Path.Combine(dir, args[1]), Encoding.GetEncoding("Shift_JIS"));
                if (lines.Length == 0 || lines[0].Trim().Length == 0)
                {
                    Console.Error.WriteLine("no recipient in " + args[1]);
                    return 2;
                }
                StringBuilder mail = new StringBuilder();
                mail.AppendLine("To: " + lines[0]);
                mail.AppendLine("Subject: " + (lines.Length > 1 ? lines[1] : string.Empty));
                mail.AppendLine();
                for (int i = 2; i < lines.Length; ++i) mail.AppendLine(lines[i]);
                mail.AppendLine(".");
                File.AppendAllText(Path.Combine(dir, "outbox.txt"), mail.ToString(), new UTF8Encoding(false));
                return 0;
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex.Message);
                return 2;
            }
        }
    }
}
