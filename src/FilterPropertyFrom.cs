/*
 * Borderless settings panel where the user picks a text file, toggles three options and sets a
 * delay; every control change and every file pick pushes the current values through put_Settings.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

internal partial class FilterPropertyFrom : System.Windows.Forms.Form
{
    private unsafe IDirectJoyHack* m_pDirectJoyHack;

    private Button button_reload;
    private Button button_file;
    
    private CheckBox check_hidesub;
    private CheckBox check_immediate;
    private CheckBox check_debugout;
    private Label label_predelay;
    private Label label_sufdelay;
    /// <summary>
    /// Delay in frames of 1/60 second; its range is the full Int32 range, so negative values are
    /// accepted.
    /// </summary>
    private NumericUpDown num_delay;

    private TextBox text_filename;
        
    private void InitializeComponent()
    {
        this.button_reload = new System.Windows.Forms.Button();
        this.button_file = new System.Windows.Forms.Button();
        this.check_hidesub = new System.Windows.Forms.CheckBox();
        this.check_immediate = new System.Windows.Forms.CheckBox();
        this.check_debugout = new System.Windows.Forms.CheckBox();
        this.label_predelay = new System.Windows.Forms.Label();
        this.label_sufdelay = new System.Windows.Forms.Label();
        this.num_delay = new System.Windows.Forms.NumericUpDown();
        this.text_filename = new System.Windows.Forms.TextBox();

        this.SuspendLayout();
        this.text_filename.ReadOnly = true;

        // text_filename
        this.text_filename.Location = new System.Drawing.Point(10, 10);
        this.text_filename.Size = new System.Drawing.Size(260, 20);
        this.text_filename.Text = "";

        // button_file
        this.button_file.Location = new System.Drawing.Point(275, 10);
        this.button_file.Size = new System.Drawing.Size(18, 20);
        this.button_file.Text = "...";
        this.button_file.Click += new System.EventHandler(this.button_file_Click);

        // button_reload
        this.button_reload.Location = new System.Drawing.Point(10, 40);
        this.button_reload.Size = new System.Drawing.Size(60, 27);
        this.button_reload.Text = "&Reload";
        this.button_reload.Click += new System.EventHandler(this.button_reload_Click);

        // check_hidesub
        this.check_hidesub.Location = new System.Drawing.Point(10, 80);
        this.check_hidesub.Text = "&Hide Subtitles";
        this.check_hidesub.CheckedChanged += new System.EventHandler(this.controls_Change);

        // check_immediate
        this.check_immediate.Location = new System.Drawing.Point(10, 100);
        this.check_immediate.Text = "&Apply changes immediately";
        this.check_immediate.CheckedChanged += new System.EventHandler(this.controls_Change);

        // check_debugout
        this.check_debugout.Location = new System.Drawing.Point(10, 120);
        this.check_debugout.Text = "&Show Debug Informations";
        this.check_debugout.CheckedChanged += new System.EventHandler(this.controls_Change);

        // default
        this.check_hidesub.Size = new System.Drawing.Size(200, 16);
        this.check_immediate.Size = new System.Drawing.Size(200, 16);
        this.check_debugout.Size = new System.Drawing.Size(200, 16);

        // label_predelay
        this.label_predelay.Text = "Delay:";
        this.label_predelay.Location = new System.Drawing.Point(150, 47);
        this.label_predelay.Size = new System.Drawing.Size(36, 12);

        // num_delay
        this.num_delay.Location = new System.Drawing.Point(192, 45);
        this.num_delay.Size = new System.Drawing.Size(70, 19);
        this.num_delay.TextAlign = HorizontalAlignment.Right;
        this.num_delay.ReadOnly = false;
        this.num_delay.Maximum = Int32.MaxValue;
        this.num_delay.Minimum = Int32.MinValue;
        this.num_delay.ValueChanged += new System.EventHandler(this.controls_Change);

        // label_sufdelay
        this.label_sufdelay.Text = "frames (1/60sec)";
        this.label_sufdelay.Location = new System.Drawing.Point(265, 47);
        this.label_sufdelay.Size = new System.Drawing.Size(94, 12);

        //FilterPropertyFrom
        this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
        this.Location = new System.Drawing.Point(0,0);
        this.ClientSize = new System.Drawing.Size(360, 150);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
        this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FilterPropertyFrom_KeyDown);


        this.Controls.Add(this.button_reload);
        this.Controls.Add(this.button_file);
        this.Controls.Add(this.text_filename);
        this.Controls.Add(this.check_hidesub);
        this.Controls.Add(this.check_immediate);
        this.Controls.Add(this.check_debugout);
        this.Controls.Add(this.label_predelay);
        this.Controls.Add(this.label_sufdelay);
        this.Controls.Add(this.num_delay);
        this.ResumeLayout(false);
    }


    private void FilterPropertyFrom_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
    {
    }

    private void button_file_Click(object sender, System.EventArgs e)
    {
        using OpenFileDialog o = new OpenFileDialog();
        o.Title = "Choose HackENT file";
        o.Filter = "HackENT file (*.txt)|*.txt|All Files (*.*)|*.*";
        if(o.ShowDialog() == DialogResult.OK)
        {
            text_filename.Text = o.FileName;
        }
        // Runs even when the dialog is cancelled, so current settings are resent either way.
        put_Settings();
    }



    private void controls_Change(object sender, System.EventArgs e)
    {
        put_Settings();
    }
}
