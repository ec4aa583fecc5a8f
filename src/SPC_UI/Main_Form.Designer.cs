using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DIGITEL_Controllers;

namespace SPC_UI
{
    public class Main_Form : Form
    {
        /// <summary>
        /// The controller on the link; both dialogs reach it through the open main window.
        /// </summary>
        public SPC_Controller SPC;

        private System.ComponentModel.IContainer components;

        private MenuStrip Menu_Strip_Main;

        private ToolStripMenuItem Menu_Serial_Port;

        private ToolStripMenuItem Menu_TFTP;

        private ListBox LB_Comm_Log;

        private Timer Timer_Comm;

        public Main_Form()
        {
            InitializeComponent();

            SPC = new SPC_Controller();
        }

        private void Main_Form_Load(object sender, EventArgs e)
        {
            Timer_Comm.Start();
        }

        public void Open_Serial_Connection()
        {
            SPC.Port.Open();

            SPC.Interface = CommInterface.Serial;

            //  the answer tells the controller's current TFTP server address
            Queue_Command(Commands.GET_SET_TFTP_SRV_ADDR, "");
        }

        public void Close_Serial_Connection()
        {
            if (SPC.Port.IsOpen)
                SPC.Port.Close();

            SPC.Interface = CommInterface.NoComm;
        }

        public void Queue_Command(Commands command, string data)
        {
            SPC.QueueCommand(command, data);
        }

        private void Open_Serial_Port_Form(object sender, EventArgs e)
        {
            new Serial_Port_Form().Show();
        }

        private void Open_TFTP_Form(object sender, EventArgs e)
        {
            new TFTP_Form(SPC.TFTP_Srv_Addr).Show();
        }

        private void Timer_Comm_Tick(object sender, EventArgs e)
        {
            string packet;

            CmdPktStatus? status = SPC.TransmitPacket(out packet);

            if (packet != null)
                Show_Comm_Line(status + ": " + packet.TrimEnd('\r'));

            foreach (string answer in SPC.ReceivePackets())
                Show_Comm_Line("Received: " + answer);
        }

        private void Show_Comm_Line(string line)
        {
            LB_Comm_Log.Items.Add(line);

            LB_Comm_Log.TopIndex = LB_Comm_Log.Items.Count - 1;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.Menu_Strip_Main = new System.Windows.Forms.MenuStrip();
            this.Menu_Serial_Port = new System.Windows.Forms.ToolStripMenuItem();
            this.Menu_TFTP = new System.Windows.Forms.ToolStripMenuItem();
            this.LB_Comm_Log = new System.Windows.Forms.ListBox();
            this.Timer_Comm = new System.Windows.Forms.Timer( this.components );
            this.Menu_Strip_Main.SuspendLayout();
            this.SuspendLayout();
            //
            //  Menu_Strip_Main
            //
            this.Menu_Strip_Main.Items.AddRange( new System.Windows.Forms.ToolStripItem[] { this.Menu_Serial_Port, this.Menu_TFTP } );
            this.Menu_Strip_Main.Location = new System.Drawing.Point( 0, 0 );
            this.Menu_Strip_Main.Name = "Menu_Strip_Main";
            this.Menu_Strip_Main.Size = new System.Drawing.Size( 600, 24 );
            this.Menu_Strip_Main.TabIndex = 0;
            //
            //  Menu_Serial_Port
            //
            this.Menu_Serial_Port.Name = "Menu_Serial_Port";
            this.Menu_Serial_Port.Text = "Serial Port";
            this.Menu_Serial_Port.Click += new System.EventHandler( this.Open_Serial_Port_Form );
            //
            //  Menu_TFTP
            //
            this.Menu_TFTP.Name = "Menu_TFTP";
            this.Menu_TFTP.Text = "TFTP";
            this.Menu_TFTP.Click += new System.EventHandler( this.Open_TFTP_Form );
            //
            //  LB_Comm_Log
            //
            this.LB_Comm_Log.Dock = System.Windows.Forms.DockStyle.Fill;
            this.LB_Comm_Log.FormattingEnabled = true;
            this.LB_Comm_Log.Name = "LB_Comm_Log";
            this.LB_Comm_Log.TabIndex = 1;
            //
            //  Timer_Comm
            //
            this.Timer_Comm.Interval = 50;
            this.Timer_Comm.Tick += new System.EventHandler( this.Timer_Comm_Tick );
            //
            //  Main_Form
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF( 9F, 20F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size( 600, 400 );
            this.Controls.Add( this.LB_Comm_Log );
            this.Controls.Add( this.Menu_Strip_Main );
            this.MainMenuStrip = this.Menu_Strip_Main;
            this.Name = "Main_Form";
            this.Text = "SPC Controller";
            this.Load += new System.EventHandler( this.Main_Form_Load );
            this.Menu_Strip_Main.ResumeLayout( false );
            this.Menu_Strip_Main.PerformLayout();
            this.ResumeLayout( false );
            this.PerformLayout();
        }
    }
}
