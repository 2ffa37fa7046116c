using System;

namespace gandalf
{
    // Plays the program that uses the library: checks and spins the spintax text it is given,
    // draws a secure random number and keeps the text as a secret setting.
    public static class Program
    {
        public static void Main(string[] args)
        {
            string text = args.Length > 0 ? args[0] : "{Hello|Hi} {world|there}!";
            using (var spin = new nmSpinText())
            {
                Console.WriteLine("Spin_Test: \"" + spin.Spin_Test(text) + "\"");
                Console.WriteLine("Spin: \"" + spin.Spin(text) + "\"");
            }
            Console.WriteLine("SecureRandom.Next(1, 100): " + new SecureRandom().Next(1, 100));
            using (var config = new hbBaseConfig(new nmTools()))
            {
                config.Add_Secure("text", text);
                Console.WriteLine("Stored: " + config.GetValue("text"));
                Console.WriteLine("GetValue_Secure: " + config.GetValue_Secure("text"));
            }
        }
    }
}
