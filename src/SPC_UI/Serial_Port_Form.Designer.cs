using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO.Ports;
using System.Windows.Forms;

namespace SPC_UI
{

    public class Serial_Port_Form : Form
    {

        private System.ComponentModel.IContainer components;

        private Label Label_COM_Port;

        private Label Label_Baud_Rate;

        private Label Label_Data_Bits;

        private Label Label_Parity;

        private Label Label_Stop_Bits;

        private Label Label_Flow_Control;

        private ComboBox CB_COM_Port;

        private ComboBox CB_Baud_Rate;

        private ComboBox CB_Data_Bits;

        private ComboBox CB_Parity;

        private ComboBox CB_Stop_Bits;

        private ComboBox CB_Flow_Control;

        private Button Btn_SPCe_Default_Settings;

        private Button Btn_Apply;

        private ComboBox CB_Serial_Address;

        private Label Label_Serial_Address;

        public Serial_Port_Form()
        {
            InitializeComponent();
        }

        private void Serial_Port_Form_Load(object sender, EventArgs e)
        {
            foreach (Form TheForm in Application.OpenForms)
            {
                //  find form from which this was opened
                if (TheForm.Name == nameof(Main_Form))
                {
                    TheForm.Enabled = false;
                    break;
                }
            }
            Get_Serial_Settings();
        }

        private void Serial_Port_Form_FormClosing(object sender, FormClosingEventArgs e)
        {
            foreach (Form TheForm in Application.OpenForms)
            {
                //  find form from which this was opened
                if (TheForm.Name == nameof(Main_Form))
                {
                    TheForm.Enabled = true;
                    break;
                }
            }
        }

        private void Get_Serial_Settings()
        {
            foreach (var port in SerialPort.GetPortNames())
                CB_COM_Port.Items.Add(port);

            foreach (string p in Enum.GetNames(typeof(Parity)))
                CB_Parity.Items.Add(p);

            foreach (string s in Enum.GetNames(typeof(StopBits)))
                CB_Stop_Bits.Items.Add(s);

            foreach (string s in Enum.GetNames(typeof(Handshake)))
                CB_Flow_Control.Items.Add(s);

            for (int i = 1; i < 256; i++)
                CB_Serial_Address.Items.Add(i.ToString("X2"));

            Main_Form TheForm = null;

            foreach (Main_Form form in Application.OpenForms)
            {
                //  find form from which this was opened
                if (form.Name == nameof(Main_Form))
                {
                    TheForm = form;
                    break;
                }
            }

            CB_COM_Port.SelectedItem = TheForm.SPC.Port.PortName;

            CB_Baud_Rate.SelectedItem = TheForm.SPC.Port.BaudRate.ToString();

            CB_Data_Bits.SelectedItem = TheForm.SPC.Port.DataBits.ToString();

            CB_Parity.SelectedItem = TheForm.SPC.Port.Parity.ToString();

            CB_Stop_Bits.SelectedItem = TheForm.SPC.Port.StopBits.ToString();

            CB_Flow_Control.SelectedItem = TheForm.SPC.Port.Handshake.ToString();

            CB_Serial_Address.SelectedItem = TheForm.SPC.SerialAddr;
        }

        private void Apply_Serial_Settings(object sender, EventArgs e)
        {
            //  a box left empty or typed into has no selected item: apply nothing until each has one
            if (CB_COM_Port.SelectedItem == null || CB_Baud_Rate.SelectedItem == null || CB_Data_Bits.SelectedItem == null || CB_Parity.SelectedItem == null
                || CB_Stop_Bits.SelectedItem == null || CB_Flow_Control.SelectedItem == null || CB_Serial_Address.SelectedItem == null)
                return;

            Main_Form TheForm = null;

            foreach (Main_Form form in Application.OpenForms)
            {
                //  find form from which this was opened
                if (form.Name == nameof(Main_Form))
                {
                    TheForm = form;
                    break;
                }
            }

            bool serial_is_open = TheForm.SPC.Port.IsOpen;

            string serial_address = CB_Serial_Address.SelectedItem.ToString();

            TheForm.Close_Serial_Connection();

            TheForm.SPC.Port.PortName = CB_COM_Port.SelectedItem.ToString();

            TheForm.SPC.Port.BaudRate = int.Parse(CB_Baud_Rate.SelectedItem.ToString());

            TheForm.SPC.Port.DataBits = int.Parse(CB_Data_Bits.SelectedItem.ToString());

            TheForm.SPC.Port.Parity = (Parity) Enum.Parse(typeof(Parity), CB_Parity.SelectedItem.ToString());

            TheForm.SPC.Port.StopBits = (StopBits) Enum.Parse(typeof(StopBits), CB_Stop_Bits.SelectedItem.ToString());

            TheForm.SPC.Port.Handshake = (Handshake) Enum.Parse(typeof(Handshake), CB_Flow_Control.SelectedItem.ToString());

            if (!serial_is_open)
                TheForm.SPC.SerialAddr = serial_address;

            try
            {
                TheForm.Open_Serial_Connection();

                if (serial_is_open)
                    TheForm.Queue_Command(DIGITEL_Controllers.Commands.SET_SERIAL_ADDRESS, serial_address);
            }

            catch (UnauthorizedAccessException)
            {
                MessageBox.Show("Cannot open " + CB_COM_Port.SelectedItem.ToString() + " port!\nPlease select another port.");
            }

            catch
            {
                MessageBox.Show("Cannot open serial port.");
            }

            Close();
        }

        private void Load_Factory_Default_Settings(object sender, EventArgs e)
        {
            CB_Baud_Rate.SelectedItem = "115200";

            CB_Data_Bits.SelectedItem = "8";

            CB_Parity.SelectedItem = Parity.None.ToString();

            CB_Stop_Bits.SelectedItem = StopBits.One.ToString();

            CB_Flow_Control.SelectedItem = Handshake.None.ToString();

            CB_Serial_Address.SelectedItem = "05";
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
            this.Label_COM_Port = new System.Windows.Forms.Label();
            this.Label_Baud_Rate = new System.Windows.Forms.Label();
            this.Label_Data_Bits = new System.Windows.Forms.Label();
            this.Label_Parity = new System.Windows.Forms.Label();
            this.Label_Stop_Bits = new System.Windows.Forms.Label();
            this.Label_Flow_Control = new System.Windows.Forms.Label();
            this.CB_COM_Port = new System.Windows.Forms.ComboBox();
            this.CB_Baud_Rate = new System.Windows.Forms.ComboBox();
            this.CB_Data_Bits = new System.Windows.Forms.ComboBox();
            this.CB_Parity = new System.Windows.Forms.ComboBox();
            this.CB_Stop_Bits = new System.Windows.Forms.ComboBox();
            this.CB_Flow_Control = new System.Windows.Forms.ComboBox();
            this.Btn_SPCe_Default_Settings = new System.Windows.Forms.Button();
            this.Btn_Apply = new System.Windows.Forms.Button();
            this.CB_Serial_Address = new System.Windows.Forms.ComboBox();
            this.Label_Serial_Address = new System.Windows.Forms.Label();
            this.SuspendLayout();
            //
            //  Label_COM_Port
            //
            this.Label_COM_Port.AutoSize = true;
            this.Label_COM_Port.Location = new System.Drawing.Point( 18, 22 );
            this.Label_COM_Port.Margin = new System.Windows.Forms.Padding( 4, 0, 4, 0 );
            this.Label_COM_Port.Name = "Label_COM_Port";
            this.Label_COM_Port.Size = new System.Drawing.Size( 78, 20 );
            this.Label_COM_Port.TabIndex = 0;
            this.Label_COM_Port.Text = "COM Port";
            //
            //  Label_Baud_Rate
            //
            this.Label_Baud_Rate.AutoSize = true;
            this.Label_Baud_Rate.Location = new System.Drawing.Point( 18, 64 );
            this.Label_Baud_Rate.Margin = new System.Windows.Forms.Padding( 4, 0, 4, 0 );
            this.Label_Baud_Rate.Name = "Label_Baud_Rate";
            this.Label_Baud_Rate.Size = new System.Drawing.Size( 86, 20 );
            this.Label_Baud_Rate.TabIndex = 0;
            this.Label_Baud_Rate.Text = "Baud Rate";
            //
            //  Label_Data_Bits
            //
            this.Label_Data_Bits.AutoSize = true;
            this.Label_Data_Bits.Location = new System.Drawing.Point( 18, 148 );
            this.Label_Data_Bits.Margin = new System.Windows.Forms.Padding( 4, 0, 4, 0 );
            this.Label_Data_Bits.Name = "Label_Data_Bits";
            this.Label_Data_Bits.Size = new System.Drawing.Size( 75, 20 );
            this.Label_Data_Bits.TabIndex = 0;
            this.Label_Data_Bits.Text = "Data Bits";
            //
            //  Label_Parity
            //
            this.Label_Parity.AutoSize = true;
            this.Label_Parity.Location = new System.Drawing.Point( 18, 106 );
            this.Label_Parity.Margin = new System.Windows.Forms.Padding( 4, 0, 4, 0 );
            this.Label_Parity.Name = "Label_Parity";
            this.Label_Parity.Size = new System.Drawing.Size( 48, 20 );
            this.Label_Parity.TabIndex = 0;
            this.Label_Parity.Text = "Parity";
            //
            //  Label_Stop_Bits
            //
            this.Label_Stop_Bits.AutoSize = true;
            this.Label_Stop_Bits.Location = new System.Drawing.Point( 18, 190 );
            this.Label_Stop_Bits.Margin = new System.Windows.Forms.Padding( 4, 0, 4, 0 );
            this.Label_Stop_Bits.Name = "Label_Stop_Bits";
            this.Label_Stop_Bits.Size = new System.Drawing.Size( 74, 20 );
            this.Label_Stop_Bits.TabIndex = 0;
            this.Label_Stop_Bits.Text = "Stop Bits";
            //
            //  Label_Flow_Control
            //
            this.Label_Flow_Control.AutoSize = true;
            this.Label_Flow_Control.Location = new System.Drawing.Point( 18, 232 );
            this.Label_Flow_Control.Margin = new System.Windows.Forms.Padding( 4, 0, 4, 0 );
            this.Label_Flow_Control.Name = "Label_Flow_Control";
            this.Label_Flow_Control.Size = new System.Drawing.Size( 97, 20 );
            this.Label_Flow_Control.TabIndex = 0;
            this.Label_Flow_Control.Text = "Flow Control";
            //
            //  CB_COM_Port
            //
            this.CB_COM_Port.FormattingEnabled = true;
            this.CB_COM_Port.Location = new System.Drawing.Point( 124, 18 );
            this.CB_COM_Port.Margin = new System.Windows.Forms.Padding( 4, 5, 4, 5 );
            this.CB_COM_Port.Name = "CB_COM_Port";
            this.CB_COM_Port.Size = new System.Drawing.Size( 180, 28 );
            this.CB_COM_Port.TabIndex = 1;
            //
            //  CB_Baud_Rate
            //
            this.CB_Baud_Rate.FormattingEnabled = true;
            this.CB_Baud_Rate.Items.AddRange( new object[] { "2400", "9600", "19200", "38400", "57600", "115200" } );
            this.CB_Baud_Rate.Location = new System.Drawing.Point( 124, 60 );
            this.CB_Baud_Rate.Margin = new System.Windows.Forms.Padding( 4, 5, 4, 5 );
            this.CB_Baud_Rate.Name = "CB_Baud_Rate";
            this.CB_Baud_Rate.Size = new System.Drawing.Size( 180, 28 );
            this.CB_Baud_Rate.TabIndex = 2;
            //
            //  CB_Data_Bits
            //
            this.CB_Data_Bits.FormattingEnabled = true;
            this.CB_Data_Bits.Items.AddRange( new object[] { "7", "8" } );
            this.CB_Data_Bits.Location = new System.Drawing.Point( 124, 144 );
            this.CB_Data_Bits.Margin = new System.Windows.Forms.Padding( 4, 5, 4, 5 );
            this.CB_Data_Bits.Name = "CB_Data_Bits";
            this.CB_Data_Bits.Size = new System.Drawing.Size( 180, 28 );
            this.CB_Data_Bits.TabIndex = 4;
            //
            //  CB_Parity
            //
            this.CB_Parity.FormattingEnabled = true;
            this.CB_Parity.Location = new System.Drawing.Point( 124, 102 );
            this.CB_Parity.Margin = new System.Windows.Forms.Padding( 4, 5, 4, 5 );
            this.CB_Parity.Name = "CB_Parity";
            this.CB_Parity.Size = new System.Drawing.Size( 180, 28 );
            this.CB_Parity.TabIndex = 3;
            //
            //  CB_Stop_Bits
            //
            this.CB_Stop_Bits.FormattingEnabled = true;
            this.CB_Stop_Bits.Location = new System.Drawing.Point( 124, 186 );
            this.CB_Stop_Bits.Margin = new System.Windows.Forms.Padding( 4, 5, 4, 5 );
            this.CB_Stop_Bits.Name = "CB_Stop_Bits";
            this.CB_Stop_Bits.Size = new System.Drawing.Size( 180, 28 );
            this.CB_Stop_Bits.TabIndex = 5;
            //
            //  CB_Flow_Control
            //
            this.CB_Flow_Control.FormattingEnabled = true;
            this.CB_Flow_Control.Location = new System.Drawing.Point( 124, 228 );
            this.CB_Flow_Control.Margin = new System.Windows.Forms.Padding( 4, 5, 4, 5 );
            this.CB_Flow_Control.Name = "CB_Flow_Control";
            this.CB_Flow_Control.Size = new System.Drawing.Size( 180, 28 );
            this.CB_Flow_Control.TabIndex = 6;
            //
            //  Btn_SPCe_Default_Settings
            //
            this.Btn_SPCe_Default_Settings.Location = new System.Drawing.Point( 20, 309 );
            this.Btn_SPCe_Default_Settings.Margin = new System.Windows.Forms.Padding( 4, 5, 4, 5 );
            this.Btn_SPCe_Default_Settings.Name = "Btn_SPCe_Default_Settings";
            this.Btn_SPCe_Default_Settings.Size = new System.Drawing.Size( 136, 65 );
            this.Btn_SPCe_Default_Settings.TabIndex = 8;
            this.Btn_SPCe_Default_Settings.Text = "Load SPCe Default Settings";
            this.Btn_SPCe_Default_Settings.UseVisualStyleBackColor = true;
            this.Btn_SPCe_Default_Settings.Click += new System.EventHandler( this.Load_Factory_Default_Settings );
            //
            //  Btn_Apply
            //
            this.Btn_Apply.Location = new System.Drawing.Point( 168, 308 );
            this.Btn_Apply.Margin = new System.Windows.Forms.Padding( 4, 5, 4, 5 );
            this.Btn_Apply.Name = "Btn_Apply";
            this.Btn_Apply.Size = new System.Drawing.Size( 136, 66 );
            this.Btn_Apply.TabIndex = 9;
            this.Btn_Apply.Text = "Apply Settings";
            this.Btn_Apply.UseVisualStyleBackColor = true;
            this.Btn_Apply.Click += new System.EventHandler( this.Apply_Serial_Settings );
            //
            //  CB_Serial_Address
            //
            this.CB_Serial_Address.FormattingEnabled = true;
            this.CB_Serial_Address.Location = new System.Drawing.Point( 124, 270 );
            this.CB_Serial_Address.Margin = new System.Windows.Forms.Padding( 4, 5, 4, 5 );
            this.CB_Serial_Address.Name = "CB_Serial_Address";
            this.CB_Serial_Address.Size = new System.Drawing.Size( 180, 28 );
            this.CB_Serial_Address.TabIndex = 7;
            //
            //  Label_Serial_Address
            //
            this.Label_Serial_Address.AutoSize = true;
            this.Label_Serial_Address.Location = new System.Drawing.Point( 18, 273 );
            this.Label_Serial_Address.Margin = new System.Windows.Forms.Padding( 4, 0, 4, 0 );
            this.Label_Serial_Address.Name = "Label_Serial_Address";
            this.Label_Serial_Address.Size = new System.Drawing.Size( 91, 20 );
            this.Label_Serial_Address.TabIndex = 0;
            this.Label_Serial_Address.Text = "Serial Addr.";
            //
            //  Serial_Port_Form
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF( 9F, 20F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size( 328, 392 );
            this.Controls.Add( this.Label_Serial_Address );
            this.Controls.Add( this.CB_Serial_Address );
            this.Controls.Add( this.Btn_Apply );
            this.Controls.Add( this.Btn_SPCe_Default_Settings );
            this.Controls.Add( this.CB_Flow_Control );
            this.Controls.Add( this.CB_Stop_Bits );
            this.Controls.Add( this.CB_Parity );
            this.Controls.Add( this.CB_Data_Bits );
            this.Controls.Add( this.CB_Baud_Rate );
            this.Controls.Add( this.CB_COM_Port );
            this.Controls.Add( this.Label_Flow_Control );
            this.Controls.Add( this.Label_Stop_Bits );
            this.Controls.Add( this.Label_Parity );
            this.Controls.Add( this.Label_Data_Bits );
            this.Controls.Add( this.Label_Baud_Rate );
            this.Controls.Add( this.Label_COM_Port );
            this.Margin = new System.Windows.Forms.Padding( 4, 5, 4, 5 );
            this.Name = "Serial_Port_Form";
            this.Text = "Serial Port Setup";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler( this.Serial_Port_Form_FormClosing );
            this.Load += new System.EventHandler( this.Serial_Port_Form_Load );
            this.ResumeLayout( false );
            this.PerformLayout();
        }
    }
}
