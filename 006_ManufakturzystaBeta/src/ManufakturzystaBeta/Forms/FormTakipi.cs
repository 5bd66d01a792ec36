using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ManufakturzystaBeta.Data.Takipi;
using Manufakturzysta.Threads;

namespace ManufakturzystaBeta.Forms
{
    /// <summary>
    /// Tagging tasks: a single-file task is added from its input and output file names, and Run
    /// does every task in a ThreadForm, showing each one's status.
    /// </summary>
    public class FormTakipi : Form
    {
        private Controls.TextBoxFile textBoxInput = new Controls.TextBoxFile();
        private Controls.TextBoxFile textBoxOutput = new Controls.TextBoxFile();
        private ListView listViewTasks = new ListView();
        private List<TakipiTask> tasks = new List<TakipiTask>();

        public FormTakipi()
        {
            Panel panel = new Panel();
            panel.Dock = DockStyle.Top;
            panel.Height = 70;
            Label labelInput = new Label();
            labelInput.Text = "Plik wejściowy:";
            labelInput.SetBounds(3, 6, 95, 20);
            textBoxInput.SetBounds(100, 3, 360, 24);
            Label labelOutput = new Label();
            labelOutput.Text = "Plik wyjściowy:";
            labelOutput.SetBounds(3, 36, 95, 20);
            textBoxOutput.OpenMode = false;
            textBoxOutput.SetBounds(100, 33, 360, 24);
            Button buttonAdd = new Button();
            buttonAdd.Text = "Dodaj";
            buttonAdd.SetBounds(470, 3, 75, 23);
            buttonAdd.Click += new EventHandler(buttonAdd_Click);
            Button buttonRun = new Button();
            buttonRun.Text = "Uruchom";
            buttonRun.SetBounds(470, 33, 75, 23);
            buttonRun.Click += new EventHandler(buttonRun_Click);
            panel.Controls.AddRange(new Control[] { labelInput, textBoxInput, labelOutput, textBoxOutput, buttonAdd, buttonRun });
            listViewTasks.Dock = DockStyle.Fill;
            listViewTasks.View = View.Details;
            listViewTasks.Columns.Add("Typ", 90);
            listViewTasks.Columns.Add("Wejście", 200);
            listViewTasks.Columns.Add("Wyjście", 200);
            listViewTasks.Columns.Add("Status", 90);
            Controls.Add(listViewTasks);
            Controls.Add(panel);
            ClientSize = new System.Drawing.Size(600, 300);
            Text = "TaKIPI";
        }

        private void ShowTasks()
        {
            listViewTasks.Items.Clear();
            foreach (TakipiTask task in tasks)
                listViewTasks.Items.Add(new ListViewItem(new string[] { task.GetType(), task.GetInput(), task.GetOutput(), task.Status }));
        }

        private void buttonAdd_Click(object sender, EventArgs e)
        {
            if (textBoxInput.FileName.Trim() == "" || textBoxOutput.FileName.Trim() == "")
                return;
            TakipiTaskSingle task = new TakipiTaskSingle();
            task.Input = textBoxInput.FileName.Trim();
            task.Output = textBoxOutput.FileName.Trim();
            tasks.Add(task);
            ShowTasks();
        }

        private void buttonRun_Click(object sender, EventArgs e)
        {
            GenericJob job = new GenericJob();
            job.Task += delegate
            {
                foreach (TakipiTask task in tasks)
                    if (task.Status != "gotowe")
                        task.Run();
            };
            ThreadForm form = new ThreadForm();
            form.Job = job;
            form.SetStatus("Trwa tagowanie...");
            form.ShowDialog();
            ShowTasks();
        }
    }
}
