namespace ToKMLConversion
{
  partial class Form1
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
        this.src_file = new System.Windows.Forms.TextBox();
        this.src_button = new System.Windows.Forms.Button();
        this.src_lbl = new System.Windows.Forms.Label();
        this.dst_lbl = new System.Windows.Forms.Label();
        this.dst_button = new System.Windows.Forms.Button();
        this.dst_file = new System.Windows.Forms.TextBox();
        this.run_button = new System.Windows.Forms.Button();
        this.close_button = new System.Windows.Forms.Button();
        this.label_lbl = new System.Windows.Forms.Label();
        this.label_att = new System.Windows.Forms.ListBox();
        this.height_att = new System.Windows.Forms.ListBox();
        this.height_lbl = new System.Windows.Forms.Label();
        this.height_checkBox = new System.Windows.Forms.CheckBox();
        this.height_numeric = new System.Windows.Forms.NumericUpDown();
        this.proj_radio1 = new System.Windows.Forms.RadioButton();
        this.proj_radio2 = new System.Windows.Forms.RadioButton();
        this.proj_radio3 = new System.Windows.Forms.RadioButton();
        this.proj_lbl = new System.Windows.Forms.Label();
        this.proj_textBox = new System.Windows.Forms.TextBox();
        this.color_lbl1 = new System.Windows.Forms.Label();
        this.color_button1 = new System.Windows.Forms.Button();
        this.color_box1 = new System.Windows.Forms.TextBox();
        this.opacity_combo = new System.Windows.Forms.ComboBox();
        this.src_expl_lbl = new System.Windows.Forms.Label();
        this.color_expl_lbl = new System.Windows.Forms.Label();
        this.dst_expl_lbl = new System.Windows.Forms.Label();
        this.opacity_expl_lbl = new System.Windows.Forms.Label();
        this.label_expl_lbl = new System.Windows.Forms.Label();
        this.height_expl_lbl = new System.Windows.Forms.Label();
        this.label1 = new System.Windows.Forms.Label();
        this.loglabel2 = new System.Windows.Forms.TextBox();
        this.color_expl_lbl2 = new System.Windows.Forms.Label();
        this.scaling_box = new System.Windows.Forms.TextBox();
        this.scaling_lbl = new System.Windows.Forms.Label();
        this.help_button = new System.Windows.Forms.Button();
        ((System.ComponentModel.ISupportInitialize)(this.height_numeric)).BeginInit();
        this.SuspendLayout();
        // 
        // src_file
        // 
        this.src_file.Location = new System.Drawing.Point(75, 44);
        this.src_file.Name = "src_file";
        this.src_file.Size = new System.Drawing.Size(286, 20);
        this.src_file.TabIndex = 0;
        this.src_file.TextChanged += new System.EventHandler(this.src_file_TextChanged);
        // 
        // src_button
        // 
        this.src_button.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.src_button.Location = new System.Drawing.Point(367, 44);
        this.src_button.Name = "src_button";
        this.src_button.Size = new System.Drawing.Size(64, 19);
        this.src_button.TabIndex = 1;
        this.src_button.Text = "browse";
        this.src_button.UseVisualStyleBackColor = true;
        this.src_button.Click += new System.EventHandler(this.src_button_Click);
        // 
        // src_lbl
        // 
        this.src_lbl.AutoSize = true;
        this.src_lbl.BackColor = System.Drawing.SystemColors.Control;
        this.src_lbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.src_lbl.Location = new System.Drawing.Point(29, 12);
        this.src_lbl.Name = "src_lbl";
        this.src_lbl.Size = new System.Drawing.Size(190, 13);
        this.src_lbl.TabIndex = 2;
        this.src_lbl.Text = "1.- Select Source 2D Shape File";
        // 
        // dst_lbl
        // 
        this.dst_lbl.AutoSize = true;
        this.dst_lbl.BackColor = System.Drawing.SystemColors.Control;
        this.dst_lbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.dst_lbl.Location = new System.Drawing.Point(29, 80);
        this.dst_lbl.Name = "dst_lbl";
        this.dst_lbl.Size = new System.Drawing.Size(407, 13);
        this.dst_lbl.TabIndex = 5;
        this.dst_lbl.Text = "2.- Select Destination KML/KMZ, cityGML, Shape Multipatch, OBJ File";
        // 
        // dst_button
        // 
        this.dst_button.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.dst_button.Location = new System.Drawing.Point(367, 111);
        this.dst_button.Name = "dst_button";
        this.dst_button.Size = new System.Drawing.Size(64, 19);
        this.dst_button.TabIndex = 4;
        this.dst_button.Text = "browse";
        this.dst_button.UseVisualStyleBackColor = true;
        this.dst_button.Click += new System.EventHandler(this.dst_button_Click);
        // 
        // dst_file
        // 
        this.dst_file.Location = new System.Drawing.Point(75, 111);
        this.dst_file.Name = "dst_file";
        this.dst_file.Size = new System.Drawing.Size(286, 20);
        this.dst_file.TabIndex = 3;
        this.dst_file.TextChanged += new System.EventHandler(this.dst_file_TextChanged);
        // 
        // run_button
        // 
        this.run_button.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.run_button.Location = new System.Drawing.Point(42, 546);
        this.run_button.Name = "run_button";
        this.run_button.Size = new System.Drawing.Size(75, 23);
        this.run_button.TabIndex = 7;
        this.run_button.Text = "Run";
        this.run_button.UseVisualStyleBackColor = true;
        this.run_button.Click += new System.EventHandler(this.run_button_Click);
        // 
        // close_button
        // 
        this.close_button.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.close_button.Location = new System.Drawing.Point(141, 546);
        this.close_button.Name = "close_button";
        this.close_button.Size = new System.Drawing.Size(75, 23);
        this.close_button.TabIndex = 8;
        this.close_button.Text = "Close";
        this.close_button.UseVisualStyleBackColor = true;
        this.close_button.Click += new System.EventHandler(this.close_button_Click);
        // 
        // label_lbl
        // 
        this.label_lbl.AutoSize = true;
        this.label_lbl.BackColor = System.Drawing.SystemColors.Control;
        this.label_lbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.label_lbl.Location = new System.Drawing.Point(29, 142);
        this.label_lbl.Name = "label_lbl";
        this.label_lbl.Size = new System.Drawing.Size(128, 13);
        this.label_lbl.TabIndex = 10;
        this.label_lbl.Text = "3.- Select Label Field";
        // 
        // label_att
        // 
        this.label_att.Enabled = false;
        this.label_att.FormattingEnabled = true;
        this.label_att.Items.AddRange(new object[] {
            "(empty list)"});
        this.label_att.Location = new System.Drawing.Point(74, 172);
        this.label_att.Name = "label_att";
        this.label_att.Size = new System.Drawing.Size(129, 69);
        this.label_att.TabIndex = 11;
        // 
        // height_att
        // 
        this.height_att.Enabled = false;
        this.height_att.FormattingEnabled = true;
        this.height_att.Items.AddRange(new object[] {
            "(empty list)"});
        this.height_att.Location = new System.Drawing.Point(74, 280);
        this.height_att.Name = "height_att";
        this.height_att.Size = new System.Drawing.Size(129, 69);
        this.height_att.TabIndex = 13;
        this.height_att.SelectedIndexChanged += new System.EventHandler(this.height_att_SelectedIndexChanged);
        // 
        // height_lbl
        // 
        this.height_lbl.AutoSize = true;
        this.height_lbl.BackColor = System.Drawing.SystemColors.Control;
        this.height_lbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.height_lbl.Location = new System.Drawing.Point(29, 251);
        this.height_lbl.Name = "height_lbl";
        this.height_lbl.Size = new System.Drawing.Size(190, 13);
        this.height_lbl.TabIndex = 12;
        this.height_lbl.Text = "4.- Select Z Value (Height) Field";
        // 
        // height_checkBox
        // 
        this.height_checkBox.AutoSize = true;
        this.height_checkBox.Location = new System.Drawing.Point(209, 280);
        this.height_checkBox.Name = "height_checkBox";
        this.height_checkBox.Size = new System.Drawing.Size(107, 17);
        this.height_checkBox.TabIndex = 14;
        this.height_checkBox.Text = "Constant Z value";
        this.height_checkBox.UseVisualStyleBackColor = true;
        this.height_checkBox.CheckedChanged += new System.EventHandler(this.height_checkBox_CheckedChanged);
        // 
        // height_numeric
        // 
        this.height_numeric.Enabled = false;
        this.height_numeric.Location = new System.Drawing.Point(209, 301);
        this.height_numeric.Maximum = new decimal(new int[] {
            299,
            0,
            0,
            0});
        this.height_numeric.Name = "height_numeric";
        this.height_numeric.Size = new System.Drawing.Size(48, 20);
        this.height_numeric.TabIndex = 15;
        // 
        // proj_radio1
        // 
        this.proj_radio1.AutoSize = true;
        this.proj_radio1.Location = new System.Drawing.Point(74, 451);
        this.proj_radio1.Name = "proj_radio1";
        this.proj_radio1.Size = new System.Drawing.Size(105, 17);
        this.proj_radio1.TabIndex = 16;
        this.proj_radio1.Text = "LatLon (WGS84)";
        this.proj_radio1.UseVisualStyleBackColor = true;
        // 
        // proj_radio2
        // 
        this.proj_radio2.AutoSize = true;
        this.proj_radio2.Checked = true;
        this.proj_radio2.Location = new System.Drawing.Point(74, 470);
        this.proj_radio2.Name = "proj_radio2";
        this.proj_radio2.Size = new System.Drawing.Size(110, 17);
        this.proj_radio2.TabIndex = 17;
        this.proj_radio2.TabStop = true;
        this.proj_radio2.Text = "RDS (Dutch Proj.)";
        this.proj_radio2.UseVisualStyleBackColor = true;
        // 
        // proj_radio3
        // 
        this.proj_radio3.AutoSize = true;
        this.proj_radio3.Location = new System.Drawing.Point(74, 490);
        this.proj_radio3.Name = "proj_radio3";
        this.proj_radio3.Size = new System.Drawing.Size(265, 17);
        this.proj_radio3.TabIndex = 18;
        this.proj_radio3.Text = "User Defined Projection (see Help file for more info)";
        this.proj_radio3.UseVisualStyleBackColor = true;
        // 
        // proj_lbl
        // 
        this.proj_lbl.AutoSize = true;
        this.proj_lbl.BackColor = System.Drawing.SystemColors.Control;
        this.proj_lbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.proj_lbl.Location = new System.Drawing.Point(29, 435);
        this.proj_lbl.Name = "proj_lbl";
        this.proj_lbl.Size = new System.Drawing.Size(211, 13);
        this.proj_lbl.TabIndex = 19;
        this.proj_lbl.Text = "6.- Select Source Projection System";
        // 
        // proj_textBox
        // 
        this.proj_textBox.Location = new System.Drawing.Point(92, 510);
        this.proj_textBox.Name = "proj_textBox";
        this.proj_textBox.Size = new System.Drawing.Size(177, 20);
        this.proj_textBox.TabIndex = 20;
        this.proj_textBox.TextChanged += new System.EventHandler(this.proj_textBox_TextChanged);
        // 
        // color_lbl1
        // 
        this.color_lbl1.AutoSize = true;
        this.color_lbl1.BackColor = System.Drawing.SystemColors.Control;
        this.color_lbl1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.color_lbl1.Location = new System.Drawing.Point(29, 357);
        this.color_lbl1.Name = "color_lbl1";
        this.color_lbl1.Size = new System.Drawing.Size(225, 13);
        this.color_lbl1.TabIndex = 26;
        this.color_lbl1.Text = "5.- Select Volume Style (kml/kmz only)";
        // 
        // color_button1
        // 
        this.color_button1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.color_button1.Location = new System.Drawing.Point(126, 401);
        this.color_button1.Name = "color_button1";
        this.color_button1.Size = new System.Drawing.Size(64, 19);
        this.color_button1.TabIndex = 25;
        this.color_button1.Text = "Select";
        this.color_button1.UseVisualStyleBackColor = true;
        this.color_button1.Click += new System.EventHandler(this.color_button1_Click);
        // 
        // color_box1
        // 
        this.color_box1.BackColor = System.Drawing.Color.Gray;
        this.color_box1.Location = new System.Drawing.Point(74, 401);
        this.color_box1.Name = "color_box1";
        this.color_box1.Size = new System.Drawing.Size(46, 20);
        this.color_box1.TabIndex = 24;
        // 
        // opacity_combo
        // 
        this.opacity_combo.FormattingEnabled = true;
        this.opacity_combo.Items.AddRange(new object[] {
            "100%",
            "75%",
            "50%",
            "25%",
            "0%"});
        this.opacity_combo.Location = new System.Drawing.Point(218, 399);
        this.opacity_combo.Name = "opacity_combo";
        this.opacity_combo.Size = new System.Drawing.Size(82, 21);
        this.opacity_combo.TabIndex = 31;
        // 
        // src_expl_lbl
        // 
        this.src_expl_lbl.AutoSize = true;
        this.src_expl_lbl.Location = new System.Drawing.Point(72, 26);
        this.src_expl_lbl.Name = "src_expl_lbl";
        this.src_expl_lbl.Size = new System.Drawing.Size(175, 13);
        this.src_expl_lbl.TabIndex = 32;
        this.src_expl_lbl.Text = "Source 2D shape file location (.shp)";
        // 
        // color_expl_lbl
        // 
        this.color_expl_lbl.AutoSize = true;
        this.color_expl_lbl.Location = new System.Drawing.Point(71, 370);
        this.color_expl_lbl.Name = "color_expl_lbl";
        this.color_expl_lbl.Size = new System.Drawing.Size(99, 13);
        this.color_expl_lbl.TabIndex = 33;
        this.color_expl_lbl.Text = "Color to be used for";
        // 
        // dst_expl_lbl
        // 
        this.dst_expl_lbl.AutoSize = true;
        this.dst_expl_lbl.Location = new System.Drawing.Point(72, 93);
        this.dst_expl_lbl.Name = "dst_expl_lbl";
        this.dst_expl_lbl.Size = new System.Drawing.Size(250, 13);
        this.dst_expl_lbl.TabIndex = 34;
        this.dst_expl_lbl.Text = "Destination file location (.kml/kmz/gml/xml/shp/obj)";
        // 
        // opacity_expl_lbl
        // 
        this.opacity_expl_lbl.AutoSize = true;
        this.opacity_expl_lbl.Location = new System.Drawing.Point(215, 383);
        this.opacity_expl_lbl.Name = "opacity_expl_lbl";
        this.opacity_expl_lbl.Size = new System.Drawing.Size(142, 13);
        this.opacity_expl_lbl.TabIndex = 35;
        this.opacity_expl_lbl.Text = "0% Transparent - 100% Solid";
        // 
        // label_expl_lbl
        // 
        this.label_expl_lbl.AutoSize = true;
        this.label_expl_lbl.Location = new System.Drawing.Point(71, 155);
        this.label_expl_lbl.Name = "label_expl_lbl";
        this.label_expl_lbl.Size = new System.Drawing.Size(185, 13);
        this.label_expl_lbl.TabIndex = 36;
        this.label_expl_lbl.Text = "Field to be used as label in the kml file";
        // 
        // height_expl_lbl
        // 
        this.height_expl_lbl.AutoSize = true;
        this.height_expl_lbl.Location = new System.Drawing.Point(71, 264);
        this.height_expl_lbl.Name = "height_expl_lbl";
        this.height_expl_lbl.Size = new System.Drawing.Size(237, 13);
        this.height_expl_lbl.TabIndex = 38;
        this.height_expl_lbl.Text = "Field to be used as Z value (height) in the kml file";
        // 
        // label1
        // 
        this.label1.AutoSize = true;
        this.label1.Location = new System.Drawing.Point(263, 304);
        this.label1.Name = "label1";
        this.label1.Size = new System.Drawing.Size(13, 13);
        this.label1.TabIndex = 40;
        this.label1.Text = "h";
        // 
        // loglabel2
        // 
        this.loglabel2.BackColor = System.Drawing.SystemColors.Control;
        this.loglabel2.Dock = System.Windows.Forms.DockStyle.Bottom;
        this.loglabel2.ForeColor = System.Drawing.SystemColors.MenuText;
        this.loglabel2.Location = new System.Drawing.Point(0, 582);
        this.loglabel2.Margin = new System.Windows.Forms.Padding(0);
        this.loglabel2.Multiline = true;
        this.loglabel2.Name = "loglabel2";
        this.loglabel2.Size = new System.Drawing.Size(437, 63);
        this.loglabel2.TabIndex = 41;
        // 
        // color_expl_lbl2
        // 
        this.color_expl_lbl2.AutoSize = true;
        this.color_expl_lbl2.Location = new System.Drawing.Point(72, 385);
        this.color_expl_lbl2.Name = "color_expl_lbl2";
        this.color_expl_lbl2.Size = new System.Drawing.Size(112, 13);
        this.color_expl_lbl2.TabIndex = 42;
        this.color_expl_lbl2.Text = "displaying 3D volumes";
        // 
        // scaling_box
        // 
        this.scaling_box.Location = new System.Drawing.Point(209, 328);
        this.scaling_box.Name = "scaling_box";
        this.scaling_box.Size = new System.Drawing.Size(47, 20);
        this.scaling_box.TabIndex = 43;
        this.scaling_box.Text = "1";
        // 
        // scaling_lbl
        // 
        this.scaling_lbl.AutoSize = true;
        this.scaling_lbl.Location = new System.Drawing.Point(263, 331);
        this.scaling_lbl.Name = "scaling_lbl";
        this.scaling_lbl.Size = new System.Drawing.Size(72, 13);
        this.scaling_lbl.TabIndex = 44;
        this.scaling_lbl.Text = "Scaling factor";
        // 
        // help_button
        // 
        this.help_button.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.help_button.Location = new System.Drawing.Point(241, 546);
        this.help_button.Name = "help_button";
        this.help_button.Size = new System.Drawing.Size(75, 23);
        this.help_button.TabIndex = 45;
        this.help_button.Text = "Help";
        this.help_button.UseVisualStyleBackColor = true;
        this.help_button.Click += new System.EventHandler(this.help_button_Click);
        // 
        // Form1
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(437, 645);
        this.Controls.Add(this.help_button);
        this.Controls.Add(this.scaling_lbl);
        this.Controls.Add(this.scaling_box);
        this.Controls.Add(this.color_expl_lbl2);
        this.Controls.Add(this.loglabel2);
        this.Controls.Add(this.label1);
        this.Controls.Add(this.height_expl_lbl);
        this.Controls.Add(this.label_expl_lbl);
        this.Controls.Add(this.opacity_expl_lbl);
        this.Controls.Add(this.dst_expl_lbl);
        this.Controls.Add(this.color_expl_lbl);
        this.Controls.Add(this.src_expl_lbl);
        this.Controls.Add(this.opacity_combo);
        this.Controls.Add(this.color_lbl1);
        this.Controls.Add(this.color_button1);
        this.Controls.Add(this.color_box1);
        this.Controls.Add(this.proj_textBox);
        this.Controls.Add(this.proj_lbl);
        this.Controls.Add(this.proj_radio3);
        this.Controls.Add(this.proj_radio2);
        this.Controls.Add(this.proj_radio1);
        this.Controls.Add(this.height_numeric);
        this.Controls.Add(this.height_checkBox);
        this.Controls.Add(this.height_att);
        this.Controls.Add(this.height_lbl);
        this.Controls.Add(this.label_att);
        this.Controls.Add(this.label_lbl);
        this.Controls.Add(this.close_button);
        this.Controls.Add(this.run_button);
        this.Controls.Add(this.dst_lbl);
        this.Controls.Add(this.dst_button);
        this.Controls.Add(this.dst_file);
        this.Controls.Add(this.src_lbl);
        this.Controls.Add(this.src_button);
        this.Controls.Add(this.src_file);
        this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
        this.Name = "Form1";
        this.Text = "Open3D_DataConverter 3.8";
        ((System.ComponentModel.ISupportInitialize)(this.height_numeric)).EndInit();
        this.ResumeLayout(false);
        this.PerformLayout();

    }

    #endregion

    private System.Windows.Forms.TextBox src_file;
    private System.Windows.Forms.Button src_button;
    private System.Windows.Forms.Label src_lbl;
    private System.Windows.Forms.Label dst_lbl;
    private System.Windows.Forms.Button dst_button;
    private System.Windows.Forms.TextBox dst_file;
    private System.Windows.Forms.Button run_button;
    private System.Windows.Forms.Button close_button;
    private System.Windows.Forms.Label label_lbl;
    private System.Windows.Forms.ListBox label_att;
    private System.Windows.Forms.ListBox height_att;
    private System.Windows.Forms.Label height_lbl;
    private System.Windows.Forms.CheckBox height_checkBox;
    private System.Windows.Forms.NumericUpDown height_numeric;
    private System.Windows.Forms.RadioButton proj_radio1;
    private System.Windows.Forms.RadioButton proj_radio2;
    private System.Windows.Forms.RadioButton proj_radio3;
    private System.Windows.Forms.Label proj_lbl;
    private System.Windows.Forms.TextBox proj_textBox;
    private System.Windows.Forms.Label color_lbl1;
    private System.Windows.Forms.Button color_button1;
    private System.Windows.Forms.TextBox color_box1;
    private System.Windows.Forms.ComboBox opacity_combo;
    private System.Windows.Forms.Label src_expl_lbl;
    private System.Windows.Forms.Label color_expl_lbl;
    private System.Windows.Forms.Label dst_expl_lbl;
    private System.Windows.Forms.Label opacity_expl_lbl;
    private System.Windows.Forms.Label label_expl_lbl;
    private System.Windows.Forms.Label height_expl_lbl;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.TextBox loglabel2;
    private System.Windows.Forms.Label color_expl_lbl2;
    private System.Windows.Forms.TextBox scaling_box;
    private System.Windows.Forms.Label scaling_lbl;
    private System.Windows.Forms.Button help_button;
  }
}
