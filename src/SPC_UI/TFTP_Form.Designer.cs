using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SPC_UI
{
    public class TFTP_Form : Form
    {
        private string _TFTP_Addr;

        private System.ComponentModel.IContainer components;

        private TextBox TB_TFTP_IP_Address;

        private Button Btn_Apply_Settings;

        private Label Label_TFTP_IP_Address;

        public TFTP_Form(string TFTP_Addr)
        {
            InitializeComponent();

            _TFTP_Addr = TFTP_Addr;
        }


        private void TFTP_Form_Load(object sender, EventArgs e)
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
            TB_TFTP_IP_Address.Text = _TFTP_Addr;
        }


        private void TFTP_Form_FormClosing(object sender, FormClosingEventArgs e)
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

        private void Apply_TFTP_Address(object sender, EventArgs e)
        {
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

            TheForm.Queue_Command(DIGITEL_Controllers.Commands.GET_SET_TFTP_SRV_ADDR, TB_TFTP_IP_Address.Text);

            Close();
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
            this.TB_TFTP_IP_Address = new System.Windows.Forms.TextBox();
            this.Btn_Apply_Settings = new System.Windows.Forms.Button();
            this.Label_TFTP_IP_Address = new System.Windows.Forms.Label();
            this.SuspendLayout();
            //
            //  TB_TFTP_IP_Address
            //
            this.TB_TFTP_IP_Address.Location = new System.Drawing.Point( 162, 12 );
            this.TB_TFTP_IP_Address.Name = "TB_TFTP_IP_Address";
            this.TB_TFTP_IP_Address.Size = new System.Drawing.Size( 136, 26 );
            this.TB_TFTP_IP_Address.TabIndex = 4;
            //
            //  Btn_Apply_Settings
            //
            this.Btn_Apply_Settings.Location = new System.Drawing.Point( 162, 44 );
            this.Btn_Apply_Settings.Name = "Btn_Apply_Settings";
            this.Btn_Apply_Settings.Size = new System.Drawing.Size( 136, 61 );
            this.Btn_Apply_Settings.TabIndex = 6;
            this.Btn_Apply_Settings.Text = "Apply Settings";
            this.Btn_Apply_Settings.UseVisualStyleBackColor = true;
            this.Btn_Apply_Settings.Click += new System.EventHandler( this.Apply_TFTP_Address );
            //
            //  Label_TFTP_IP_Address
            //
            this.Label_TFTP_IP_Address.AutoSize = true;
            this.Label_TFTP_IP_Address.Location = new System.Drawing.Point( 12, 15 );
            this.Label_TFTP_IP_Address.Name = "Label_TFTP_IP_Address";
            this.Label_TFTP_IP_Address.Size = new System.Drawing.Size( 110, 20 );
            this.Label_TFTP_IP_Address.TabIndex = 5;
            this.Label_TFTP_IP_Address.Text = "TFTP Address";
            //
            //  TFTP_Form
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF( 9F, 20F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size( 310, 122 );
            this.Controls.Add( this.TB_TFTP_IP_Address );
            this.Controls.Add( this.Btn_Apply_Settings );
            this.Controls.Add( this.Label_TFTP_IP_Address );
            this.Name = "TFTP_Form";
            this.Text = "TFTP Setup";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler( this.TFTP_Form_FormClosing );
            this.Load += new System.EventHandler( this.TFTP_Form_Load );
            this.ResumeLayout( false );
            this.PerformLayout();
        }
    }
}
