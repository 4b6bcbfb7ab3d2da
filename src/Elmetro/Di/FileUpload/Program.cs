/*
 * Entry point that returns at once when Core.ProcCheck is true. It stops after showing any
 * non-empty message from Core.LoadConfig. It copies a token from exactly five arguments, then runs
 * MainForm until the form closes.
 */
using System;
using System.Windows.Forms;

namespace Elmetro.Di.FileUpload
{
    static class Program
    {
        /// <summary>
        /// Elmetro.Di.FileUpload.exe [tokenKey userId tokenId verifier macAlgorithm]: the agent that
        /// starts the uploader hands on its token.
        /// </summary>
        [STAThread]
        static void Main(String[] args)
        {
            if (Core.ProcCheck())
            {
                return;
            }

            String msg = Core.LoadConfig();
            if (msg != String.Empty)
            {
                MessageBox.Show(msg);
                return;
            }

            // With any other argument count the token fields keep whatever Core already holds.
            if (args.Length == 5)
            {
                Core.Token_Key = args[0];
                Core.Token_UserId = args[1];
                Core.Token_ToKenId = args[2];
                Core.Token_Verifier = args[3];
                Core.Token_MacAlgorithm = args[4];
            }

            Application.EnableVisualStyles();
            Application.Run(new MainForm());
        }
    }
}
