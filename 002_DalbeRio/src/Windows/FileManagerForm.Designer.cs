using DalbeRio.Classes.Design;

namespace DalbeRio.Windows;

partial class FileManagerForm
{
    private System.ComponentModel.IContainer components = null;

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
        roundedPanel1 = new RoundedPanel();
        label1 = new Label();
        comboBox1 = new ThemedComboBox();
        label2 = new Label();
        comboBox2 = new ThemedComboBox();
        label3 = new Label();
        comboBox3 = new ThemedComboBox();
        listView1 = new ThemedListView();
        columnHeader1 = new ColumnHeader();
        columnHeader2 = new ColumnHeader();
        columnHeader3 = new ColumnHeader();
        roundedPanel2 = new RoundedPanel();
        roundedButton1 = new RoundedButton();
        richTextBox1 = new RichTextBox();
        roundedButton2 = new RoundedButton();
        roundedButton3 = new RoundedButton();
        roundedPanel1.SuspendLayout();
        roundedPanel2.SuspendLayout();
        SuspendLayout();
        // 
        // roundedPanel1
        // 
        roundedPanel1.AccentColor = Theme.Accent;
        roundedPanel1.Controls.Add(label1);
        roundedPanel1.Controls.Add(comboBox1);
        roundedPanel1.Controls.Add(label2);
        roundedPanel1.Controls.Add(comboBox2);
        roundedPanel1.Controls.Add(label3);
        roundedPanel1.Controls.Add(comboBox3);
        roundedPanel1.Controls.Add(listView1);
        roundedPanel1.Location = new Point(18, 16);
        roundedPanel1.Name = "roundedPanel1";
        roundedPanel1.Size = new Size(924, 412);
        roundedPanel1.TabIndex = 0;
        // 
        // label1
        // 
        label1.AutoSize = true;
        label1.BackColor = Color.Transparent;
        label1.Font = Theme.Ui(9.75f, FontStyle.Regular);
        label1.ForeColor = Theme.Muted;
        label1.Location = new Point(22, 24);
        label1.Name = "label1";
        label1.Size = new Size(48, 19);
        label1.TabIndex = 1;
        label1.Text = "Quelle";
        // 
        // comboBox1
        // 
        comboBox1.Items.AddRange(new object[] { "LIVE", "PTU" });
        comboBox1.Location = new Point(84, 20);
        comboBox1.Name = "comboBox1";
        comboBox1.Size = new Size(100, 28);
        comboBox1.TabIndex = 0;
        // 
        // label2
        // 
        label2.AutoSize = true;
        label2.BackColor = Color.Transparent;
        label2.Font = Theme.Ui(9.75f, FontStyle.Regular);
        label2.ForeColor = Theme.Muted;
        label2.Location = new Point(390, 24);
        label2.Name = "label2";
        label2.Size = new Size(30, 19);
        label2.TabIndex = 2;
        label2.Text = "Ziel";
        // 
        // comboBox2
        // 
        comboBox2.Items.AddRange(new object[] { "PTU", "LIVE" });
        comboBox2.Location = new Point(432, 20);
        comboBox2.Name = "comboBox2";
        comboBox2.Size = new Size(100, 28);
        comboBox2.TabIndex = 4;
        // 
        // label3
        // 
        label3.AutoSize = true;
        label3.BackColor = Color.Transparent;
        label3.Font = Theme.Ui(9.75f, FontStyle.Regular);
        label3.ForeColor = Theme.Muted;
        label3.Location = new Point(730, 24);
        label3.Name = "label3";
        label3.Size = new Size(30, 19);
        label3.TabIndex = 3;
        label3.Text = "Typ";
        // 
        // comboBox3
        // 
        comboBox3.Items.AddRange(new object[] { "Charakter", "Keymap" });
        comboBox3.Location = new Point(772, 20);
        comboBox3.Name = "comboBox3";
        comboBox3.Size = new Size(130, 28);
        comboBox3.TabIndex = 5;
        // 
        // listView1
        // 
        listView1.Columns.AddRange(new ColumnHeader[] { columnHeader1, columnHeader2, columnHeader3 });
        listView1.Location = new Point(22, 68);
        listView1.MultiSelect = true;
        listView1.Name = "listView1";
        listView1.Size = new Size(880, 326);
        listView1.TabIndex = 6;
        listView1.UseCompatibleStateImageBehavior = false;
        // 
        // columnHeader1
        // 
        columnHeader1.Text = "Name";
        columnHeader1.Width = 558;
        // 
        // columnHeader2
        // 
        columnHeader2.Text = "Datum";
        columnHeader2.Width = 200;
        // 
        // columnHeader3
        // 
        columnHeader3.Text = "Größe";
        columnHeader3.Width = 122;
        // 
        // roundedPanel2
        // 
        roundedPanel2.Controls.Add(roundedButton1);
        roundedPanel2.Controls.Add(richTextBox1);
        roundedPanel2.Controls.Add(roundedButton2);
        roundedPanel2.Location = new Point(18, 442);
        roundedPanel2.Name = "roundedPanel2";
        roundedPanel2.Size = new Size(924, 66);
        roundedPanel2.TabIndex = 1;
        // 
        // roundedButton1
        // 
        roundedButton1.Kind = ButtonKind.Primary;
        roundedButton1.Location = new Point(22, 13);
        roundedButton1.Name = "roundedButton1";
        roundedButton1.Size = new Size(190, 40);
        roundedButton1.TabIndex = 0;
        roundedButton1.Text = "Nach XXX kopieren";
        roundedButton1.UseVisualStyleBackColor = false;
        // 
        // richTextBox1
        // 
        richTextBox1.BackColor = Theme.Card;
        richTextBox1.BorderStyle = BorderStyle.None;
        richTextBox1.Font = Theme.Mono(8.25f);
        richTextBox1.ForeColor = Theme.AccentText;
        richTextBox1.Location = new Point(232, 12);
        richTextBox1.Name = "richTextBox1";
        richTextBox1.ReadOnly = true;
        richTextBox1.ScrollBars = RichTextBoxScrollBars.None;
        richTextBox1.Size = new Size(540, 44);
        richTextBox1.TabIndex = 2;
        richTextBox1.Text = "";
        // 
        // roundedButton2
        // 
        roundedButton2.Kind = ButtonKind.Danger;
        roundedButton2.Location = new Point(792, 13);
        roundedButton2.Name = "roundedButton2";
        roundedButton2.Size = new Size(110, 40);
        roundedButton2.TabIndex = 1;
        roundedButton2.Text = "Löschen";
        roundedButton2.UseVisualStyleBackColor = false;
        // 
        // roundedButton3
        // 
        roundedButton3.Kind = ButtonKind.Outline;
        roundedButton3.Location = new Point(415, 520);
        roundedButton3.Name = "roundedButton3";
        roundedButton3.Size = new Size(130, 40);
        roundedButton3.TabIndex = 2;
        roundedButton3.Text = "Schließen";
        roundedButton3.UseVisualStyleBackColor = false;
        // 
        // FileManagerForm
        // 
        AutoScaleDimensions = new SizeF(96f, 96f);
        AutoScaleMode = AutoScaleMode.Dpi;
        BackColor = Theme.Bg;
        ClientSize = new Size(960, 576);
        Controls.Add(roundedPanel1);
        Controls.Add(roundedPanel2);
        Controls.Add(roundedButton3);
        FormBorderStyle = FormBorderStyle.FixedDialog;
        MaximizeBox = false;
        MinimizeBox = false;
        Name = "FileManagerForm";
        StartPosition = FormStartPosition.CenterParent;
        Text = "Datei-Manager";
        Load += FileManagerForm_Load;
        comboBox1.SelectedIndexChanged += Combo_Changed;
        comboBox2.SelectedIndexChanged += Combo_Changed;
        comboBox3.SelectedIndexChanged += Combo_Changed;
        listView1.ColumnClick += listView1_ColumnClick;
        roundedButton1.Click += BtnCopy_Click;
        roundedButton2.Click += BtnDelete_Click;
        roundedButton3.Click += BtnClose_Click;
        roundedPanel1.ResumeLayout(false);
        roundedPanel1.PerformLayout();
        roundedPanel2.ResumeLayout(false);
        ResumeLayout(false);
    }

    private RoundedPanel roundedPanel1;
    private RoundedPanel roundedPanel2;
    private RoundedButton roundedButton2;
    private RoundedButton roundedButton1;
    private RoundedButton roundedButton3;
    private ThemedComboBox comboBox3;
    private ThemedComboBox comboBox2;
    private Label label3;
    private Label label2;
    private Label label1;
    private ThemedComboBox comboBox1;
    private RichTextBox richTextBox1;
    private ThemedListView listView1;
    private ColumnHeader columnHeader1;
    private ColumnHeader columnHeader2;
    private ColumnHeader columnHeader3;
}
