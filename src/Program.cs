using System;

    /// <summary>
    /// The main class.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main()
        {
            // Any exception escaping the game is written to stderr and ends the process with exit
            // code 1. The using block disposes the game before the catch runs.
            try
            {
                using (XNAGame game = new XNAGame())
                {
                    game.Run();
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                Environment.ExitCode = 1;
            }
        }

        public static void EditorStartUp()
        {
        }

        private static void EditorStartupCore()
        {
        }
    }
