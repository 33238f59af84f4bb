using System;
using System.IO;
using System.Net.Security;
using System.Net.Sockets;
using System.Text;

namespace CMS.Tools.Net
{
    public static class SMTPHelper
    {
        /// <summary>
        /// Logs in to the SMTP server (AUTH LOGIN, after STARTTLS when useSsl is set, as SmtpClient
        /// does) and tells whether the server accepts the user and password. A server that
        /// cannot be reached throws.
        /// </summary>
        public static bool ValidateCredentials(string user, string password, string server, int port, bool useSsl)
        {
            using (var client = new TcpClient(server, port))
            {
                Stream stream = client.GetStream();
                var reader = new StreamReader(stream, Encoding.ASCII);
                if (Reply(reader) != 220 || Command(stream, reader, "EHLO " + Environment.MachineName) != 250)
                    return false;

                if (useSsl)
                {
                    if (Command(stream, reader, "STARTTLS") != 220)
                        return false;
                    var ssl = new SslStream(stream);
                    ssl.AuthenticateAsClient(server);
                    stream = ssl;
                    reader = new StreamReader(stream, Encoding.ASCII);
                    if (Command(stream, reader, "EHLO " + Environment.MachineName) != 250)
                        return false;
                }

                var accepted = Command(stream, reader, "AUTH LOGIN") == 334
                    && Command(stream, reader, Convert.ToBase64String(Encoding.UTF8.GetBytes(user ?? string.Empty))) == 334
                    && Command(stream, reader, Convert.ToBase64String(Encoding.UTF8.GetBytes(password ?? string.Empty))) == 235;
                Command(stream, reader, "QUIT");
                return accepted;
            }
        }

        static int Command(Stream stream, StreamReader reader, string command)
        {
            var bytes = Encoding.ASCII.GetBytes(command + "\r\n");
            stream.Write(bytes, 0, bytes.Length);
            stream.Flush();
            return Reply(reader);
        }

        /// <summary>
        /// The code of the server's reply; a reply of several lines ends with the line that has a
        /// space after the code.
        /// </summary>
        static int Reply(StreamReader reader)
        {
            string line;
            do
            {
                line = reader.ReadLine();
            }
            while (line != null && line.Length > 3 && line[3] == '-');

            return line != null && line.Length >= 3 && int.TryParse(line.Substring(0, 3), out var code) ? code : 0;
        }
    }
}
