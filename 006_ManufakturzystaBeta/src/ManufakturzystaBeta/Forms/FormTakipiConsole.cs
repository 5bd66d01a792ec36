/*
 * Hosts an interactive console for the native TaKIPI tagger library. When the form is shown,
 * TaggerStart runs as a job inside a modal ThreadForm, and the form closes itself if that failed.
 * Each button click converts the typed text, tags it through Tag and shows the result as
 * colour-coded RTF. On close, TaggerEnd runs the same way, but only after a successful start.
 */
using System;
using System.Windows.Forms;
using LibManufakturzysta.Text;
using Manufakturzysta.Threads;
using System.Runtime.InteropServices;
using LibManufakturzysta.Tools;

namespace ManufakturzystaBeta.Forms
{
  public partial class FormTakipiConsole : Form
  {
    public FormTakipiConsole()
    {
      InitializeComponent();
    }

    #region DLLS

    /// <summary>
    /// TaggerStart is called when the form is shown and TaggerEnd when it closes; the button calls
    /// Tag in between.
    /// </summary>
    [DllImport( "TaKIPI_static.dll", EntryPoint = "?TaggerStart@@YAXXZ" )]
    public static extern void TaggerStart();
    [DllImport( "TaKIPI_static.dll", EntryPoint = "?TaggerEnd@@YAXXZ" )]
    public static extern void TaggerEnd();

    [DllImport( "TaKIPI_static.dll", EntryPoint = "?Tag@@YAPADPBD@Z" )]
    public static extern IntPtr Tag(string text);

    #endregion

    #region Button Click

    private void button1_Click( object sender, EventArgs e )
    {
      buttonTag.Enabled = false;

      richTextBox.Text = "";
      string texttotag = textBox1.Text;
      string taggedtext;

      // The text is converted from CP1250 to UTF-8 before it is passed to Tag, and the returned
      // pointer is read back as an ANSI string.
      texttotag = EncodingConverterForPolish.ConvertText( PolishEncoding.CP1250, PolishEncoding.UTF8, texttotag );
      // The tagger keeps its own buffer, so the text is copied without freeing it.
      taggedtext = Marshal.PtrToStringAnsi( Tag( texttotag ) );
      RTFString RTFText = new RTFString();

      RTFText.Text = taggedtext;
      // Colours are applied in order: the base of each lex with disamb="1" and its ctag in colour
      // 1, each orth in colour 3, and finally any tag itself in colour 2.
      RTFText.ColorTextUsingRegex( "<lex disamb=\"1\"><base>(?<tok>.+?)</base>", 1, "tok" );
      RTFText.ColorTextUsingRegex( "<lex disamb=\"1\"><base>.+?</base><ctag>(?<tok>.+?)</ctag>", 1, "tok" );
      RTFText.ColorTextUsingRegex( "<orth>(?<orth>.+?)</orth>", 3, "orth" );
      RTFText.ColorTextUsingRegex( "</?[a-zA-Z]+.*?>", 2 );

      richTextBox.Rtf = RTFText.RTFText;

      buttonTag.Enabled = true;
    }

    private bool taggerLoaded = false;

    private void FormTakipiConsole_Shown( object sender, EventArgs e )
    {
      GenericJob job = new GenericJob();
      job.Task += job_TaskStart;

      ThreadForm form = new ThreadForm();
      form.Job = job;
      form.JobFinished += form_JobFinished;
      form.SetStatus( "Inicjalizacja taggera..." );
      form.ShowDialog();

      // taggerLoaded is set only by JobFinished, and only when the tagger started, so the form
      // closes itself unless the initialisation succeeded.
      if( !taggerLoaded ) this.Close();
    }

    /// <summary>
    /// Runs after the initialisation job and reads taggerFailed, which only job_TaskStart sets.
    /// </summary>
    private void form_JobFinished( ThreadForm threadForm )
    {
      taggerLoaded = !taggerFailed;
    }

    private bool taggerFailed = false;

    private void job_TaskStart()
    {
      try
      {
        // TaggerStart is called with the working directory set to the Takipi subfolder beside the
        // assembly. The finally block resets it to the assembly's own folder, not to the previous
        // working directory.
        Environment.CurrentDirectory = System.IO.Path.GetDirectoryName( System.Reflection.Assembly.GetExecutingAssembly().Location ) + "\\Takipi";
        TaggerStart();
      }
      catch
      {
        taggerFailed = true;
        MessageBox.Show( "Wystąpił nieznany problem z tagowaniem" );
      }
      finally
      {
        Environment.CurrentDirectory = System.IO.Path.GetDirectoryName( System.Reflection.Assembly.GetExecutingAssembly().Location );
      }
    }

    private void FormTakipiConsole_FormClosed( object sender, FormClosedEventArgs e )
    {
      // TaggerEnd is called only when the tagger started successfully.
      if( taggerLoaded )
      {
        GenericJob job = new GenericJob();
        job.Task += job_TaskEnd;

        ThreadForm form = new ThreadForm();
        form.Job = job;
        form.SetStatus( "Zamykanie taggera..." );
        form.ShowDialog();
      }
    }

    private void job_TaskEnd()
    {
      try
      {
        Environment.CurrentDirectory = System.IO.Path.GetDirectoryName( System.Reflection.Assembly.GetExecutingAssembly().Location ) + "\\Takipi";
        TaggerEnd();
      }
      finally
      {
        Environment.CurrentDirectory = System.IO.Path.GetDirectoryName( System.Reflection.Assembly.GetExecutingAssembly().Location );
      }
    }

    #endregion
  }
}
