using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;
using System.Reflection;
using System.IO;
using ManufakturzystaBeta.Forms;
using LibManufakturzysta.Tools;
using LibManufakturzysta.Struct;

namespace ManufakturzystaBeta
{
    public class FormMain : System.Windows.Forms.Form
    {
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripMenuItem viewToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem recentFilesToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private OpenFileDialog openFileDialog1;
        private System.Windows.Forms.ToolStripMenuItem oznaczanieToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem gramaticToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem schematAdnotacjiToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem editToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem goToTokenToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripMenuItem closeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem nowyToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem narzędziaToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem taKIPIToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem edytorSchematuAdnotacjiToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripMenuItem ustawieniaToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem taKIPIConsoleToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem oProgramieToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemAuthors;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton toolStripButtonMorf;
        private System.Windows.Forms.ToolStripButton toolStripButtonAnn;
        private System.Windows.Forms.ToolStripLabel toolStripLabelPerspective;
        private System.Windows.Forms.ToolStripButton toolStripButtonNew;
        private System.Windows.Forms.ToolStripButton toolStripButtonOpen;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMain));
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.nowyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.plikiLunaToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.plikManufakturzysta10ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.zapiszIZamknijToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.zapiszJakoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.closeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.recentFilesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.goToTokenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.oznaczanieToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.gramaticToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.schematAdnotacjiToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.narzędziaToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.taKIPIConsoleToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.taKIPIToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.edytorSchematuAdnotacjiToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.ustawieniaToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.oProgramieToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemAuthors = new System.Windows.Forms.ToolStripMenuItem();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonNew = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonOpen = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLabelPerspective = new System.Windows.Forms.ToolStripLabel();
            this.toolStripButtonMorf = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonAnn = new System.Windows.Forms.ToolStripButton();
            this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.menuStrip1.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.editToolStripMenuItem,
            this.viewToolStripMenuItem,
            this.oProgramieToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(960, 24);
            this.menuStrip1.TabIndex = 0;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.plikiLunaToolStripMenuItem,
            this.toolStripSeparator4,
            this.zapiszIZamknijToolStripMenuItem,
            this.zapiszJakoToolStripMenuItem,
            this.closeToolStripMenuItem,
            this.toolStripSeparator1,
            this.recentFilesToolStripMenuItem,
            this.toolStripSeparator2,
            this.exitToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(38, 20);
            this.fileToolStripMenuItem.Text = "Plik";
            // 
            // nowyToolStripMenuItem
            // 
            this.nowyToolStripMenuItem.Name = "nowyToolStripMenuItem";
            this.nowyToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.N | System.Windows.Forms.Keys.Control)));
            this.nowyToolStripMenuItem.Size = new System.Drawing.Size(253, 22);
            this.nowyToolStripMenuItem.Text = "Nowy...";
            this.nowyToolStripMenuItem.Click += new System.EventHandler(this.newToolStripMenuItem_Click);
            // 
            // openToolStripMenuItem
            // 
            this.openToolStripMenuItem.Name = "openToolStripMenuItem";
            this.openToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.O | System.Windows.Forms.Keys.Control)));
            this.openToolStripMenuItem.Size = new System.Drawing.Size(253, 22);
            this.openToolStripMenuItem.Text = "Otwórz...";
            this.openToolStripMenuItem.Click += new System.EventHandler(this.openToolStripMenuItem_Click);
            // 
            // plikiLunaToolStripMenuItem
            // 
            this.plikiLunaToolStripMenuItem.Name = "plikiLunaToolStripMenuItem";
            this.plikiLunaToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.L | System.Windows.Forms.Keys.Control)));
            this.plikiLunaToolStripMenuItem.Size = new System.Drawing.Size(253, 22);
            this.plikiLunaToolStripMenuItem.Text = "Otwórz dokument Luna...";
            this.plikiLunaToolStripMenuItem.Click += new System.EventHandler(this.plikiLunaToolStripMenuItem_Click);
            // 
            // plikManufakturzysta10ToolStripMenuItem
            // 
            this.plikManufakturzysta10ToolStripMenuItem.Name = "plikManufakturzysta10ToolStripMenuItem";
            this.plikManufakturzysta10ToolStripMenuItem.Size = new System.Drawing.Size(253, 22);
            this.plikManufakturzysta10ToolStripMenuItem.Text = "Plik Manufakturzysta 1.0...";
            this.plikManufakturzysta10ToolStripMenuItem.Click += new System.EventHandler(this.plikManufakturzysta10ToolStripMenuItem_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(250, 6);
            // 
            // zapiszIZamknijToolStripMenuItem
            // 
            this.zapiszIZamknijToolStripMenuItem.Enabled = false;
            this.zapiszIZamknijToolStripMenuItem.Name = "zapiszIZamknijToolStripMenuItem";
            this.zapiszIZamknijToolStripMenuItem.Size = new System.Drawing.Size(253, 22);
            this.zapiszIZamknijToolStripMenuItem.Text = "Zapisz i zamknij projekt";
            // 
            // zapiszJakoToolStripMenuItem
            // 
            this.zapiszJakoToolStripMenuItem.Name = "zapiszJakoToolStripMenuItem";
            this.zapiszJakoToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.S | System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.Control)));
            this.zapiszJakoToolStripMenuItem.Size = new System.Drawing.Size(253, 22);
            this.zapiszJakoToolStripMenuItem.Text = "Zapisz projekt jako...";
            this.zapiszJakoToolStripMenuItem.Click += new System.EventHandler(this.zapiszJakoToolStripMenuItem_Click);
            // 
            // closeToolStripMenuItem
            // 
            this.closeToolStripMenuItem.Name = "closeToolStripMenuItem";
            this.closeToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Z | System.Windows.Forms.Keys.Control)));
            this.closeToolStripMenuItem.Size = new System.Drawing.Size(253, 22);
            this.closeToolStripMenuItem.Text = "Zamknij projekt";
            this.closeToolStripMenuItem.Click += new System.EventHandler(this.closeToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(250, 6);
            this.toolStripSeparator1.Visible = false;
            // 
            // recentFilesToolStripMenuItem
            // 
            this.recentFilesToolStripMenuItem.Name = "recentFilesToolStripMenuItem";
            this.recentFilesToolStripMenuItem.Size = new System.Drawing.Size(253, 22);
            this.recentFilesToolStripMenuItem.Text = "Ostatnie pliki";
            this.recentFilesToolStripMenuItem.Visible = false;
            this.recentFilesToolStripMenuItem.DropDownItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.recentFilesToolStripMenuItem_DropDownItemClicked);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(250, 6);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(253, 22);
            this.exitToolStripMenuItem.Text = "Zakończ";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // editToolStripMenuItem
            // 
            this.editToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.goToTokenToolStripMenuItem});
            this.editToolStripMenuItem.Name = "editToolStripMenuItem";
            this.editToolStripMenuItem.Size = new System.Drawing.Size(39, 20);
            this.editToolStripMenuItem.Text = "Edit";
            this.editToolStripMenuItem.Visible = false;
            // 
            // goToTokenToolStripMenuItem
            // 
            this.goToTokenToolStripMenuItem.Name = "goToTokenToolStripMenuItem";
            this.goToTokenToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.T | System.Windows.Forms.Keys.Control)));
            this.goToTokenToolStripMenuItem.Size = new System.Drawing.Size(193, 22);
            this.goToTokenToolStripMenuItem.Text = "Idź to tokenu...";
            this.goToTokenToolStripMenuItem.Click += new System.EventHandler(this.goToTokenToolStripMenuItem_Click);
            // 
            // viewToolStripMenuItem
            // 
            this.viewToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.oznaczanieToolStripMenuItem,
            this.gramaticToolStripMenuItem,
            this.toolStripSeparator3,
            this.schematAdnotacjiToolStripMenuItem});
            this.viewToolStripMenuItem.Name = "viewToolStripMenuItem";
            this.viewToolStripMenuItem.Size = new System.Drawing.Size(53, 20);
            this.viewToolStripMenuItem.Text = "Widok";
            this.viewToolStripMenuItem.Visible = false;
            // 
            // oznaczanieToolStripMenuItem
            // 
            this.oznaczanieToolStripMenuItem.Name = "oznaczanieToolStripMenuItem";
            this.oznaczanieToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((((System.Windows.Forms.Keys.LButton | System.Windows.Forms.Keys.ShiftKey) 
            | System.Windows.Forms.Keys.Space) 
            | System.Windows.Forms.Keys.Control)));
            this.oznaczanieToolStripMenuItem.Size = new System.Drawing.Size(257, 22);
            this.oznaczanieToolStripMenuItem.Text = "Edytor anotacji";
            this.oznaczanieToolStripMenuItem.Click += new System.EventHandler(this.viewOznaczanieToolStripMenuItem_Click);
            // 
            // gramaticToolStripMenuItem
            // 
            this.gramaticToolStripMenuItem.Name = "gramaticToolStripMenuItem";
            this.gramaticToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((((System.Windows.Forms.Keys.RButton | System.Windows.Forms.Keys.ShiftKey) 
            | System.Windows.Forms.Keys.Space) 
            | System.Windows.Forms.Keys.Control)));
            this.gramaticToolStripMenuItem.Size = new System.Drawing.Size(257, 22);
            this.gramaticToolStripMenuItem.Text = "Edytor morfo-syntaktyczny";
            this.gramaticToolStripMenuItem.Click += new System.EventHandler(this.panelBt1_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(254, 6);
            // 
            // schematAdnotacjiToolStripMenuItem
            // 
            this.schematAdnotacjiToolStripMenuItem.Name = "schematAdnotacjiToolStripMenuItem";
            this.schematAdnotacjiToolStripMenuItem.Size = new System.Drawing.Size(257, 22);
            this.schematAdnotacjiToolStripMenuItem.Text = "Schematy adnotacji";
            this.schematAdnotacjiToolStripMenuItem.Click += new System.EventHandler(this.schematAdnotacjiToolStripMenuItem_Click);
            // 
            // narzędziaToolStripMenuItem
            // 
            this.narzędziaToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.taKIPIConsoleToolStripMenuItem,
            this.taKIPIToolStripMenuItem,
            this.edytorSchematuAdnotacjiToolStripMenuItem,
            this.toolStripSeparator5,
            this.ustawieniaToolStripMenuItem});
            this.narzędziaToolStripMenuItem.Name = "narzędziaToolStripMenuItem";
            this.narzędziaToolStripMenuItem.Size = new System.Drawing.Size(70, 20);
            this.narzędziaToolStripMenuItem.Text = "Narzędzia";
            // 
            // taKIPIConsoleToolStripMenuItem
            // 
            this.taKIPIConsoleToolStripMenuItem.Name = "taKIPIConsoleToolStripMenuItem";
            this.taKIPIConsoleToolStripMenuItem.Size = new System.Drawing.Size(215, 22);
            this.taKIPIConsoleToolStripMenuItem.Text = "Konsola TaKIPI...";
            this.taKIPIConsoleToolStripMenuItem.Visible = false;
            this.taKIPIConsoleToolStripMenuItem.Click += new System.EventHandler(this.taKIPIConsoleToolStripMenuItem_Click);
            // 
            // taKIPIToolStripMenuItem
            // 
            this.taKIPIToolStripMenuItem.Name = "taKIPIToolStripMenuItem";
            this.taKIPIToolStripMenuItem.Size = new System.Drawing.Size(215, 22);
            this.taKIPIToolStripMenuItem.Text = "TaKIPI...";
            this.taKIPIToolStripMenuItem.Visible = false;
            this.taKIPIToolStripMenuItem.Click += new System.EventHandler(this.taKIPIToolStripMenuItem_Click);
            // 
            // edytorSchematuAdnotacjiToolStripMenuItem
            // 
            this.edytorSchematuAdnotacjiToolStripMenuItem.Name = "edytorSchematuAdnotacjiToolStripMenuItem";
            this.edytorSchematuAdnotacjiToolStripMenuItem.Size = new System.Drawing.Size(215, 22);
            this.edytorSchematuAdnotacjiToolStripMenuItem.Text = "Edytor schematu adnotacji";
            this.edytorSchematuAdnotacjiToolStripMenuItem.Click += new System.EventHandler(this.edytorSchematuAdnotacjiToolStripMenuItem_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(212, 6);
            // 
            // ustawieniaToolStripMenuItem
            // 
            this.ustawieniaToolStripMenuItem.Name = "ustawieniaToolStripMenuItem";
            this.ustawieniaToolStripMenuItem.Size = new System.Drawing.Size(215, 22);
            this.ustawieniaToolStripMenuItem.Text = "Ustawienia...";
            this.ustawieniaToolStripMenuItem.Click += new System.EventHandler(this.ustawieniaToolStripMenuItem_Click);
            // 
            // oProgramieToolStripMenuItem
            // 
            this.oProgramieToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemAuthors});
            this.oProgramieToolStripMenuItem.Name = "oProgramieToolStripMenuItem";
            this.oProgramieToolStripMenuItem.Size = new System.Drawing.Size(86, 20);
            this.oProgramieToolStripMenuItem.Text = "O programie";
            // 
            // toolStripMenuItemAuthors
            // 
            this.toolStripMenuItemAuthors.Name = "toolStripMenuItemAuthors";
            this.toolStripMenuItemAuthors.Size = new System.Drawing.Size(113, 22);
            this.toolStripMenuItemAuthors.Text = "Twórcy";
            this.toolStripMenuItemAuthors.Click += new System.EventHandler(this.autorzyToolStripMenuItem_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Location = new System.Drawing.Point(0, 541);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(960, 22);
            this.statusStrip1.TabIndex = 1;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // toolStrip1
            // 
            this.toolStrip1.BackColor = System.Drawing.SystemColors.ControlLight;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonNew,
            this.toolStripButtonOpen,
            this.toolStripSeparator6,
            this.toolStripLabelPerspective,
            this.toolStripButtonMorf,
            this.toolStripButtonAnn});
            this.toolStrip1.Location = new System.Drawing.Point(0, 24);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(960, 25);
            this.toolStrip1.TabIndex = 10;
            this.toolStrip1.Text = "toolStrip1";
            this.toolStrip1.Visible = false;
            // 
            // toolStripButtonNew
            // 
            this.toolStripButtonNew.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonNew.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonNew.Name = "toolStripButtonNew";
            this.toolStripButtonNew.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonNew.Text = "Nowy projekt...";
            this.toolStripButtonNew.Click += new System.EventHandler(this.newToolStripMenuItem_Click);
            // 
            // toolStripButtonOpen
            // 
            this.toolStripButtonOpen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonOpen.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonOpen.Image")));
            this.toolStripButtonOpen.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonOpen.Name = "toolStripButtonOpen";
            this.toolStripButtonOpen.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonOpen.Text = "Otwórz projekt...";
            this.toolStripButtonOpen.Click += new System.EventHandler(this.openToolStripMenuItem_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripLabelPerspective
            // 
            this.toolStripLabelPerspective.AutoSize = false;
            this.toolStripLabelPerspective.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            this.toolStripLabelPerspective.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripLabelPerspective.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripLabelPerspective.Name = "toolStripLabelPerspective";
            this.toolStripLabelPerspective.Size = new System.Drawing.Size(73, 13);
            this.toolStripLabelPerspective.Text = "Perspektywy:";
            this.toolStripLabelPerspective.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // toolStripButtonMorf
            // 
            this.toolStripButtonMorf.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonMorf.Name = "toolStripButtonMorf";
            this.toolStripButtonMorf.Size = new System.Drawing.Size(147, 22);
            this.toolStripButtonMorf.Text = "Edytor morf-syntaktyczny";
            this.toolStripButtonMorf.Click += new System.EventHandler(this.panelBt1_Click);
            // 
            // toolStripButtonAnn
            // 
            this.toolStripButtonAnn.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonAnn.Name = "toolStripButtonAnn";
            this.toolStripButtonAnn.Size = new System.Drawing.Size(90, 22);
            this.toolStripButtonAnn.Text = "Edytor anotacji";
            this.toolStripButtonAnn.Click += new System.EventHandler(this.toolStripButtonAnn_Click);
            // 
            // FormMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.ClientSize = new System.Drawing.Size(960, 563);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.menuStrip1);
            this.DoubleBuffered = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.IsMdiContainer = true;
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "FormMain";
            this.Text = "Manufakturzysta";
            this.Shown += new System.EventHandler(this.FormMain_Shown);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormMain_FormClosing);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.ComponentModel.IContainer components = null;
        
        LibLuna.Project.LunaProject lunaProject = null;
        private FolderBrowserDialog folderBrowserDialog;
        private ToolStripMenuItem plikiLunaToolStripMenuItem;
        private ToolStripMenuItem zapiszIZamknijToolStripMenuItem;
        private ToolStripMenuItem plikManufakturzysta10ToolStripMenuItem;
        private ToolStripMenuItem zapiszJakoToolStripMenuItem;

        string version = "2.0";

        public MnfProject Project
        {
            get { return project; }
            set
            {
                if (value == null)
                    this.Text = "Manufakturzysta " + this.version;
                else
                    this.Text = string.Format("Manufakturzysta {2} - {0} ({1})", value.Name, value.ProjectFileName, this.version);

                MnfProject.CurrentProject = value;
                toolStripButtonMorf.Enabled = (value != null);
                toolStripButtonAnn.Enabled = (value != null);
                toolStripLabelPerspective.Enabled = (value != null);
                closeToolStripMenuItem.Enabled = (value != null);
                editToolStripMenuItem.Enabled = (value != null);
                viewToolStripMenuItem.Enabled = (value != null);
                // Save as writes a Luna document only, which a project closes.
                zapiszJakoToolStripMenuItem.Enabled = false;
                project = value;
            }
        }
        MnfProject project = null;

        List<System.Windows.Forms.UserControl> perspectives = new List<System.Windows.Forms.UserControl>();
        UserControl currentPerspective = null;

        public FormMain()
        {
            InitializeComponent();
            this.Project = null;
        }

        Forms.FormTakipi FormTakipi = null;

        private void FormMainPerspective_OnClose(Type perspectiveType)
        {
            if (currentPerspective != null && currentPerspective.GetType() == perspectiveType)
            {
                currentPerspective.Visible = false;
                currentPerspective = null;
            }
        }

        public void SetTitle(string text)
        {
            string title = string.Format("Manufakturzysta {0}", version);
            if (text != null)
                title += " - " + text;
            Text = title;
        }

        public void LoadConfiguration()
        {
            try
            {
                Configuration.LoadConfiguration();
                RefreshLastFilesList();
            }
            catch (Exception ex)
            {
                ErrorLog.Log(ex);
            }
        }

        public void SaveConfiguration()
        {
            try
            {
                Configuration.SaveConfiguration();
            }
            catch (Exception ex)
            {
                ErrorLog.Log(ex);
            }
        }

        public void SaveCurrentProject()
        {
            if (this.Project != null)
                MnfProject.SerializeProject(this.Project);
        }

        public void RefreshLastFilesList()
        {
            this.recentFilesToolStripMenuItem.Enabled = false;
            this.recentFilesToolStripMenuItem.DropDownItems.Clear();

            if (Configuration.LastProjects.Count > 0)
            {
                this.recentFilesToolStripMenuItem.Enabled = true;

                ToolStripMenuItem[] menuItems = new ToolStripMenuItem[Configuration.LastProjects.Count];

                string[] fileNames = Configuration.LastProjects.ToArray();

                for (int i = Configuration.LastProjects.Count - 1; i >= 0; i--)
                {
                    menuItems[i] = new ToolStripMenuItem(fileNames[i]);
                    menuItems[i].Tag = FileTypes.Unknown;
                    menuItems[i].MouseLeave += FormMain_MouseLeave;
                    menuItems[i].MouseMove += FormMain_MouseMove;
                    menuItems[i].Click += FormMain_Click;
                }
                this.recentFilesToolStripMenuItem.DropDownItems.AddRange(menuItems);
            }
        }

        private void FormMain_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem item = (ToolStripMenuItem)sender;
            recentFilesToolStripMenuItem.DropDownItems.Remove(item);
        }

        private void FormMain_MouseMove(object sender, MouseEventArgs e)
        {
            ToolStripMenuItem item = (ToolStripMenuItem)sender;

            if (e.X > 5 && e.X < 21)
            {
                Cursor.Current = Cursors.Hand;
            }
            else
            {
                Cursor.Current = Cursors.Arrow;
            }
        }

        private void FormMain_MouseLeave(object sender, EventArgs e)
        {
            ToolStripMenuItem item = (ToolStripMenuItem)sender;

            item.Image = null;
        }

        public void OpenProject(string fileName)
        {
            // keep project file on the history list
            Configuration.AddLastProject(fileName);
            RefreshLastFilesList();
        }

        /// <summary>
        /// Close current project.
        /// </summary>
        /// <returns></returns>
        public Boolean CloseCurrentProject()
        {
            // do it only if the project is created.
            Boolean ret = true; // flaga mówiąca czy można zamknąć projekt, zostanie negatywnie ocenione przez okna
                           // jest potrzbna jeżeli ma zostać wyskoczony komunikat z możliwością anulowani z wcześniejszego okna

            if (Project != null)
            {
                for (int i = 0; i < perspectives.Count; i++)
                    ret &= ((ManufakturzystaBeta.Perspectives.Perspective)perspectives[i]).Close();

                if (ret)
                {
                    for (int i = 0; i < perspectives.Count; i++)
                    {
                        FormMainPerspective_OnClose(perspectives[i].GetType());
                        Controls.Remove(perspectives[i]);
                    }
                    perspectives.Clear();

                    // saving current project
                    MnfProject.SerializeProject(Project);
                    Project = null;
                }
            }
            else if (lunaProject != null)
            {
                if (((LibLuna.Project.LunaPerspective)currentPerspective).Changed)
                {
                    DialogResult rs = System.Windows.Forms.MessageBox.Show("Dokument został zmieniony. Czy zapisać zmiany przed zamknięciem dokumentu?", "Zamknięcie dokumentu", MessageBoxButtons.YesNoCancel);
                    if (rs == DialogResult.Yes)
                    {
                        LibLuna.Project.LunaPerspective per = (LibLuna.Project.LunaPerspective)currentPerspective;
                        lunaProject.Update(per.AnnotatorTool.GetAnnotationUses(), per.AnnotatorTool.Grid.GetAnnotationUsesLinks(), per.AnnotatorTool.Grid.GetSentences());
                        lunaProject.Save();
                        CloseAndClean();
                        return true;
                    }
                    else if (rs == DialogResult.No)
                    {
                        CloseAndClean();
                        return true;
                    }
                    else
                        return false;
                }
                else
                {
                    CloseAndClean();
                    return true;
                }
            }
            return ret;
        }

        // Event handlers

        private void FormMain_Shown(object sender, EventArgs e)
        {
            this.LoadConfiguration();
        }

        private void FormMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (CloseCurrentProject())
            {
                this.SaveConfiguration();
            }
            else
            {
                e.Cancel = true;
            }
        }

        private void newToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                FormNewProject newProject = new FormNewProject();
                if (newProject.ShowDialog() == DialogResult.OK)
                {
                    if (!CloseCurrentProject())
                        return;
                    Project = newProject.Project;
                    MnfProject.SerializeProject(Project);
                    OpenProject(Project.ProjectFileName);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Wystąpił problem z utworzeniem projektu", "Nieoczekiwany wyjątek", MessageBoxButtons.OK, MessageBoxIcon.Error);
                ErrorLog.Log(ex);
            }

        }

        private void openToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                openFileDialog1.Filter = "Manufakturzysta Project File (*.mpf)|*.mpf";
                if (openFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    if (!CloseCurrentProject())
                        return;
                    Project = MnfProject.DeserializeProject(openFileDialog1.FileName);
                    OpenProject(openFileDialog1.FileName);
                }
            }
            catch (Exception ex)
            {
                ErrorLog.Log(ex);
                MessageBox.Show("Wystąpił problem podczas wczytywania pliku projektu", "Błąd", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.SaveConfiguration();

            this.Close();
        }

        private void recentFilesToolStripMenuItem_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            try
            {
                if (!CloseCurrentProject())
                    return;
                this.Project = MnfProject.DeserializeProject(e.ClickedItem.Text);
                MnfProject.CurrentProject = Project;
                this.OpenProject(e.ClickedItem.Text);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Wczytanie projektu nie powiodło się", "Problem z wczytanie projektu", MessageBoxButtons.OK, MessageBoxIcon.Error);
                ErrorLog.Log(ex);
            }
        }

        private void closeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.CloseCurrentProject();
        }

        private void viewOznaczanieToolStripMenuItem_Click(object sender, EventArgs e)
        {
            openPerspective(typeof(ManufakturzystaBeta.Perspectives.PerspectiveAnnotation));
        }

        private void schematAdnotacjiToolStripMenuItem_Click(object sender, EventArgs e)
        {
            FormSchemaAnnotations f = new FormSchemaAnnotations();
            f.FileNames = Project.SchemaFileNames;
            if (f.ShowDialog() == DialogResult.OK)
            {
                Project.SchemaFileNames = f.FileNames;
                MnfProject.SerializeProject(Project);
            }
        }

        private void taKIPIToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (FormTakipi == null || !FormTakipi.Created)
            {
                FormTakipi = new FormTakipi();
                FormTakipi.MdiParent = this;
            }
            FormTakipi.Show();
            FormTakipi.WindowState = FormWindowState.Normal;
            FormTakipi.BringToFront();
        }

        private void edytorSchematuAdnotacjiToolStripMenuItem_Click(object sender, EventArgs e)
        {
            FormSchemaEditor editor = new FormSchemaEditor();
            editor.ShowDialog();
        }

        private void ustawieniaToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Forms.FormSettings fs = new Forms.FormSettings();
            fs.ShowDialog();
        }

        private void taKIPIConsoleToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Forms.FormTakipiConsole f = new Forms.FormTakipiConsole();
            f.ShowDialog();
        }

        private void autorzyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Forms.FormAboutAuthors f = new Forms.FormAboutAuthors();
            f.ShowDialog();
        }

        // Perspective Management

        private void panelBt1_Click(object sender, EventArgs e)
        {
            openPerspective(typeof(ManufakturzystaBeta.Perspectives.PerspectiveMorph));
        }

        private void goToTokenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            openPerspective(typeof(ManufakturzystaBeta.Perspectives.PerspectiveMorph));
            Manufakturzysta.ManufakturzystaPanel panel = ((ManufakturzystaBeta.Perspectives.PerspectiveMorph)currentPerspective).Panel;
            List<TaggerLib.Sentence> sentences = panel.Sentences;
            if (sentences.Count == 0)
                return;
            TaggerLib.Sentence last = sentences[sentences.Count - 1];
            Manufakturzysta.Forms.FormGoTo goTo = new Manufakturzysta.Forms.FormGoTo();
            goTo.TokensRangeFrom = sentences[0][0].Nr;
            goTo.TokensRangeTo = last[last.Rozmiar - 1].Nr;
            if (goTo.ShowDialog() == DialogResult.OK)
                panel.SelectedSentence = sentences.FindIndex(s => s[s.Rozmiar - 1].Nr >= goTo.Number);
        }

        private void toolStripButtonAnn_Click(object sender, EventArgs e)
        {
            openPerspective(typeof(ManufakturzystaBeta.Perspectives.PerspectiveAnnotation));
        }

        private void openPerspective(Type perspectiveType)
        {
            if (currentPerspective == null || currentPerspective.GetType() != perspectiveType)
            {
                int i = 0;
                while (i < perspectives.Count && perspectives[i].GetType() != perspectiveType) i++;
                if (i == perspectives.Count)
                {
                    // loading new perspective
                    if (perspectiveType == typeof(ManufakturzystaBeta.Perspectives.PerspectiveMorph))
                    {
                        ManufakturzystaBeta.Perspectives.PerspectiveMorph p = new ManufakturzystaBeta.Perspectives.PerspectiveMorph();
                        p.Parent = this;
                        p.Visible = false;
                        p.Dock = DockStyle.Fill;
                        this.Controls.Add(p);
                        p.BringToFront();
                        perspectives.Add(p);
                    }
                    else if (perspectiveType == typeof(ManufakturzystaBeta.Perspectives.PerspectiveAnnotation))
                    {
                        ManufakturzystaBeta.Perspectives.PerspectiveAnnotation p = new ManufakturzystaBeta.Perspectives.PerspectiveAnnotation();

                        p.Parent = this;
                        p.Visible = false;
                        p.Dock = DockStyle.Fill;
                        this.Controls.Add(p);
                        p.BringToFront();
                        perspectives.Add(p);
                    }
                }

                if (i < perspectives.Count) // if perspecive exists
                {
                    if (currentPerspective != null)
                        currentPerspective.Visible = false;
                    currentPerspective = perspectives[i];
                    currentPerspective.Visible = true;
                    ((ManufakturzystaBeta.Perspectives.Perspective)currentPerspective).Open();
                }
            }
        }

        private void plikiLunaToolStripMenuItem_Click(object sender, EventArgs e)
        {
            openFileDialog1.Filter = "Luna words (*_words.xml)|*_words.xml";
            openFileDialog1.Title = "Otwórz plik 'Luna words'";
            if (openFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                if (!CloseCurrentProject())
                    return;
                String lunaDocPath = openFileDialog1.FileName;
                string schemaPath = System.IO.Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "files" + Path.DirectorySeparatorChar + "Luna.xml");
                string framesPath = System.IO.Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "files" + Path.DirectorySeparatorChar + "frame_fe.txt");


                LibLuna.Project.LunaPerspective lunap = new LibLuna.Project.LunaPerspective();
                lunap.LoadAnnotationSchema(schemaPath);
                lunap.LoadFramesSchema(framesPath);
                lunap.LoadLunaFrames();
                LibLuna.Project.LunaProject lproject = null;
                try
                {
                    lproject = new LibLuna.Project.LunaProject(openFileDialog1.FileName);
                    if(!lproject.ValidateFrames())
                    {
                        MessageBox.Show("W anotacjach ram występują nieznane elementy.\n\nLista błędów została zapisana do pliku " + lproject.Filename + ".log", "Błąd anotacji", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(String.Format("Przy próbie wczytania projektu '{0}' wystąpił błąd:\n\n{1}\n\n{2}", openFileDialog1.FileName, ex.Message, ex.StackTrace), "Problem podczas otwarcia projektu Luna", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

                if (lproject != null)
                {
                    this.SuspendLayout();
                    lunap.Width = 1; lunap.Height = 1;
                    this.Controls.Add(lunap);
                    lunap.Visible = false;
                    lunap.BringToFront();
                    lunap.Dock = DockStyle.Fill;
                    lunap.Visible = true;
                    this.ResumeLayout();
                    lunap.LoadDocument(lproject.Document);

                    currentPerspective = lunap;

                    this.zapiszIZamknijToolStripMenuItem.Enabled = true;
                    this.zapiszIZamknijToolStripMenuItem.Click += zapiszIZamknijToolStripMenuItem_Click;

                    this.closeToolStripMenuItem.Enabled = true;

                    this.zapiszJakoToolStripMenuItem.Enabled = true;

                    SetTitle(lunaDocPath);
                    lunaProject = lproject;
                }
                lunap.AnnotatorTool.CreateAnnotationsContextMenu();
            }
        }

        private void zapiszIZamknijToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SaveAndCloseProject();
        }

        private void SaveAndCloseProject()
        {
            if (lunaProject != null)
            {
                LibLuna.Project.LunaPerspective per = (LibLuna.Project.LunaPerspective)currentPerspective;
                lunaProject.Update(per.AnnotatorTool.GetAnnotationUses(), per.AnnotatorTool.Grid.GetAnnotationUsesLinks(), per.AnnotatorTool.Grid.GetSentences());
                Boolean save = true;
                if(!lunaProject.ValidateFrames())
                {
                    if(DialogResult.Cancel == MessageBox.Show("W anotacjach ram występują nieznane elementy.\n\nLista błędów została zapisana do pliku " + lunaProject.Filename + ".log\n\nCzy mimo to zapisać i zamknąć projekt?", "Błąd w anotacji", MessageBoxButtons.OKCancel, MessageBoxIcon.Information))
                        save = false;
                }
                if (save)
                {
                    lunaProject.Save();
                    CloseAndClean();
                }
            }
        }

        private void CloseAndClean()
        {
            lunaProject.Close();
            lunaProject = null;
            this.closeToolStripMenuItem.Enabled = false;
            zapiszIZamknijToolStripMenuItem.Enabled = false;
            this.zapiszJakoToolStripMenuItem.Enabled = false;
            this.zapiszIZamknijToolStripMenuItem.Click -= this.zapiszIZamknijToolStripMenuItem_Click;
            this.Controls.Remove(currentPerspective);
            currentPerspective.Dispose();
            currentPerspective = null;
            SetTitle(null);
        }

        private void plikManufakturzysta10ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            openFileDialog1.Filter = "Manufakturzysta 1.0 (*.xml)|*.xml";
            openFileDialog1.Title = "Otwórz plik Manfuakturzysta 1.0";
            if (openFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                LibMan1.Project.Man1Project m1p;
                try
                {
                    m1p = new LibMan1.Project.Man1Project(openFileDialog1.FileName);
                }
                catch (Exception ex)
                {
                    ErrorLog.Log(ex);
                    MessageBox.Show(ex.Message, "Problem podczas otwarcia pliku", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                LibMan1.Project.Man1Perspective p = new LibMan1.Project.Man1Perspective();
                p.Parent = this;
                p.BringToFront();
                p.Dock = DockStyle.Fill;
                p.LoadDocument(m1p.document);
            }
        }

        private void zapiszJakoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
            {
                var path = folderBrowserDialog.SelectedPath;
                var dirInfo = new DirectoryInfo(path);
                LibLuna.Project.LunaPerspective per =(LibLuna.Project.LunaPerspective)currentPerspective;
                lunaProject.Update(per.AnnotatorTool.GetAnnotationUses(), per.AnnotatorTool.Grid.GetAnnotationUsesLinks(), per.AnnotatorTool.Grid.GetSentences());
                lunaProject.Save(dirInfo.FullName, dirInfo.Name);
                System.Windows.Forms.MessageBox.Show("Projekt został zapisany w katalogu " + dirInfo.FullName, "Projekt został zapisany", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
    }
}
