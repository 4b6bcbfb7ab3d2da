/*
 * Shows the upload queue in a read-only grid and uses a one-second Windows Forms timer to drive
 * everything else. On each tick it refreshes the tray icon from Core.ICON. It closes the window
 * when Core.AgentCheck returns true. Otherwise, when Core.RUN is false, it starts one upload pass
 * (Core.UploadList) on a background thread. Closing the form stops the timer, hides the icon, sets
 * Core.STOP and then calls Core's Release.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace Elmetro.Di.FileUpload
{
    /// <summary>
    /// Lists the upload queue and runs a pass over it on each timer tick while the agent runs.
    /// </summary>
    class MainForm : Form
    {
        private readonly DataGridView grid = new DataGridView();
        private readonly NotifyIcon notifyIcon = new NotifyIcon();
        private readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();

        public MainForm()
        {
            Text = "Elmetro.Di.FileUpload";
            Size = new Size(900, 400);

            grid.Dock = DockStyle.Fill;
            grid.ReadOnly = true;
            grid.AllowUserToAddRows = false;
            Controls.Add(grid);

            notifyIcon.Text = Text;
            notifyIcon.Visible = true;
            // Sets the icon once here so the tray shows it before the first tick, one second
            // later.
            ShowTrayIcon();

            timer.Interval = 1000;
            timer.Tick += Timer_Tick;
            timer.Start();
        }

        private void ShowTrayIcon()
        {
            switch (Core.ICON)
            {
                case Core.TrayIconEnum.IconUP:
                    notifyIcon.Icon = SystemIcons.Information; break;
                case Core.TrayIconEnum.IconOK:
                    notifyIcon.Icon = SystemIcons.Shield; break;
                case Core.TrayIconEnum.IconERR:
                    notifyIcon.Icon = SystemIcons.Error; break;
                default:
                    notifyIcon.Icon = SystemIcons.Application; break;
            }
        }

        /// <summary>
        /// Runs on the UI thread because this is a Windows Forms timer, so the grid and tray icon
        /// can be touched directly here.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            ShowTrayIcon();

            if (Core.AgentCheck())
            {
                Close();
                return;
            }

            if (!Core.RUN)
            {
                // The grid is rebound only when a new pass starts, so it shows the queue as it
                // stood at that moment.
                grid.DataSource = Core.GetInstance().GetFileUpList();
                // The flag is set before the thread starts, so a tick arriving while the pass
                // still runs sees true and starts no second pass.
                Core.RUN = true;
                Thread pass = new Thread(Core.GetInstance().UploadList);
                // A background thread does not keep the process alive once the form has closed and
                // Application.Run returns.
                pass.IsBackground = true;
                pass.Start();
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            timer.Stop();
            notifyIcon.Visible = false;
            Core.STOP = true;
            Core.GetInstance().Release();
            base.OnFormClosed(e);
        }
    }
}
