using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using TaggerLib;

namespace Manufakturzysta.SentenceTokenLinks
{
  public partial class SentenceTokenLinks : UserControl
  {
    Font fontSelected = null;
    ToolTip tooltip = new ToolTip();

    List<Sentence> sentences = null;
    int currentSentenceIndex = -1;
    SentenceTokenLink selectedToken = null;

    List<List<SentenceTokenLink>> rows = null;
    float rowHeight = 0;
    SentenceTokenLink hoverLink = null;

    /// <summary>
    /// Delegat używany do przekazania numeru wybranego tokena.
    /// </summary>
    /// <param name="tokenIndeksInSentence">Numer tokena w zdaniu (adresacja od 0).
    /// </param>
    public delegate void OnTokenClickedDelegate(int tokenIndeksInSentence);

    /// <summary>
    /// Zdarzenie wykorzystywane do informowania o zmianie zaznaczonego tokena.
    /// </summary>
    public event OnTokenClickedDelegate OnTokenClicked;

    /// <summary>
    /// Czcionka, którą jest wyświetlany tekst.
    /// </summary>
    public override Font Font
    {
      get
      {
        return base.Font;
      }
      set
      {
        base.Font = value;
        // The underlined font used for the selection and the row height are kept in step with the
        // display font, and the rows are laid out again.
        fontSelected = new Font(value, FontStyle.Underline);
        using(Graphics g = panel1.CreateGraphics())
          rowHeight = (float)Math.Ceiling(g.MeasureString("pd", value).Height + 1);
        rows = null;
      }
    }

    /// <summary>
    /// Zdania, których tokeny będą prezentowane przez kontrolkę.
    /// </summary>
    public List<Sentence> Sentences
    {
      get
      {
        return sentences;
      }
      set
      {
        // The rows, hover and selection of the old sentences are dropped, as a change of
        // CurrentSentenceIndex does.
        sentences = value;
        hoverLink = null;
        selectedToken = null;
        rows = null;
        Refresh();
      }
    }

    /// <summary>
    /// Numer zdania (adresacja od 0), którego tokeny są prezentowane
    /// przez kontrolkę.
    /// </summary>
    public int CurrentSentenceIndex
    {
      get
      {
        return currentSentenceIndex;
      }
      set
      {
        if(currentSentenceIndex != value)
        {
          currentSentenceIndex = value;
          hoverLink = null;
          selectedToken = null;
          // Clearing rows forces the layout to be rebuilt. Refresh repaints at once, so the rows
          // exist before the first token is looked up below.
          rows = null;
          Refresh();
          if(value != -1 && sentences != null && currentSentenceIndex != -1 &&
              currentSentenceIndex < sentences.Count &&
              sentences[currentSentenceIndex].Rozmiar > 0)
            SelectedTokenIndex = 0;
        }
      }
    }

    /// <summary>
    /// Numer wyświetlanego i zaznaczonego aktualnie tokena (adresowanie od 0).
    /// </summary>
    public int SelectedTokenIndex
    {
      get
      {
        // Returns -1 when no token is selected.
        return selectedToken == null ? -1 : selectedToken.N;
      }
      set
      {
        SentenceTokenLink newSelectedTokenLink = null;
        if(value >= 0 && sentences != null &&
          value < sentences[currentSentenceIndex].Rozmiar)
          newSelectedTokenLink = GetTokenLink(value);

        // Nothing is redrawn unless the selection actually changes. The old token is restored to
        // normal before the new one is underlined.
        if(newSelectedTokenLink != selectedToken)
        {
          using(Graphics g = panel1.CreateGraphics())
          {
            if(selectedToken != null)
              selectedToken.RenderNormal(g, Font);

            selectedToken = newSelectedTokenLink;

            if(selectedToken != null)
              selectedToken.RenderSelected(g, fontSelected);
          }
        }
      }
    }

    /// <summary>
    /// Inicjalizuje kontrolkę. Ustala czcionkę FontSelected oraz wysokość
    /// linii tekstu (rowHeight).
    /// </summary>
    public SentenceTokenLinks()
    {
      InitializeComponent();
      // The row height is measured once, with the font in effect now. "pd" covers both ascenders
      // and descenders. For example, a height of 13.8 gives ceil(14.8) = 15, so y = 31 falls in
      // row 2.
      rowHeight = (float)Math.Ceiling(panel1.CreateGraphics().MeasureString("pd", Font).Height + 1);
      fontSelected = new Font(Font, FontStyle.Underline);
    }

    /// <summary>
    /// Wykonuje rysowanie kontrolki. Tworzy reprezentacje tekstowe i
    /// prostokąty tokenów, jeżeli jeszcze one nie istnieją. Rysuje wszystkie
    /// tokeny, token zaznaczony aktualnie (selected) oraz token nad którym
    /// znajduje się wskaźnik myszy (hover).
    /// </summary>
    /// <param name="sender">Nieużywany</param>
    /// <param name="e">Zawiera obiekt Graphics używany do rysowania
    /// kontrolki</param>
    private void panel1_Paint(object sender, PaintEventArgs e)
    {
      // The layout is built lazily here because it needs a Graphics for measuring and the current
      // panel width.
      if(rows == null)
        CreateSentenceStructure(e.Graphics);

      if(rows != null)
      {
        for(int row = 0; row < rows.Count; row++)
        {
          for(int i = 0; i < rows[row].Count; i++)
            rows[row][i].RenderNormal(e.Graphics, Font);
        }
        // Hover and selection are drawn after all tokens so they cover the normal rendering.
        // Selection comes last, so a hovered selected token shows as selected.
        if(hoverLink != null)
          hoverLink.RenderHover(panel1.CreateGraphics(), Font);

        if(selectedToken != null)
          selectedToken.RenderSelected(panel1.CreateGraphics(), fontSelected);
      }
    }

    /// <summary>
    /// Sprawdza czy w danym punkcie znajduje się token ze zdania i zwraca ten
    /// token.
    /// </summary>
    /// <param name="x">Współrzędna x</param>
    /// <param name="y">Współrzędna y</param>
    private SentenceTokenLink HitLink(float x, float y)
    {
      int row = (int)(y / rowHeight);

      if(row >= 0 && rows != null && row < rows.Count)
      {
        int i = 0;
        // Only the row that y falls in is searched.
        while(i < rows[row].Count && !rows[row][i].Hit(x, y))
          i++;
        if(i < rows[row].Count)
          return rows[row][i];
        else
          return null;
      }
      else
        return null;
    }

    /// <summary>
    /// Zajmuje się etykietkami tooltip. Jeżeli wskaźnik myszy znajduje się nad
    /// nowym tokenem, ten jest oznaczany za pomocą RenderHover i poprzedni nad
    /// którym znajdował się wskaźnik, jest oznaczany za pomocą RenderNormal. Dla
    /// nowego tokena jest tworzona tooltip.
    /// </summary>
    /// <param name="sender">Nieużywany</param>
    /// <param name="e">Zawiera informacje o pozycji kursora</param>
    private void panel1_MouseMove(object sender, MouseEventArgs e)
    {
      SentenceTokenLink newHoverLink = HitLink(e.X, e.Y);

      if(newHoverLink != hoverLink)
      {
        tooltip.RemoveAll();

        if(hoverLink != null)
        {
          // A token the pointer leaves gets its underline back if it is the selected one.
          if(hoverLink == selectedToken)
            hoverLink.RenderSelected(panel1.CreateGraphics(), fontSelected);
          else
            hoverLink.RenderNormal(panel1.CreateGraphics(), Font);
        }

        hoverLink = newHoverLink;

        if(hoverLink != null)
        {
          hoverLink.RenderHover(panel1.CreateGraphics(), Font);
          System.Text.StringBuilder text = new System.Text.StringBuilder();

          text.AppendLine();
          text.AppendLine(Sentences[CurrentSentenceIndex].ToArray()[newHoverLink.N].TokenCategory.ToString());
          // The starred entry is the lexem whose IsDisamb flag is set.
          foreach(Lexem lex in Sentences[CurrentSentenceIndex].ToArray()[newHoverLink.N])
            text.AppendLine(string.Format("{0}{1}", lex.IsDisamb ? "*" : " ",
                                                    lex.Tag));

          tooltip.Show(text.ToString(), panel1);
        }
      }
    }

    /// <summary>
    /// Obsługa wyboru tokena przez użytkownika, na jego rzecz zostaje wywołane
    /// zdarzenie OnTokenClicked.
    /// </summary>
    /// <param name="sender">Nieużywany</param>
    /// <param name="e">Zawiera informacje o pozycji kursora</param>
    private void panel1_MouseClick(object sender, MouseEventArgs e)
    {
      SentenceTokenLink newSelectedToken = HitLink(e.X, e.Y);

      if(newSelectedToken != null)
      {
        // The selection is updated before the event is raised, so handlers already see the new
        // SelectedTokenIndex.
        SelectedTokenIndex = newSelectedToken.N;
        if(OnTokenClicked != null)
          OnTokenClicked(newSelectedToken.N);
      }
    }

    /// <summary>
    /// Zwraca token o podanym numerze.
    /// </summary>
    /// <param name="n">Numer tokena</param>
    private SentenceTokenLink GetTokenLink(int n)
    {
      int row = 0, col = 0;
      if(rows != null)
      {
        try
        {
          // col counts the tokens in the rows already passed. With rows of 4 and 3 tokens, n = 5
          // stops at row 1 with col = 4, which gives rows[1][1].
          while(row < rows.Count && col + rows[row].Count <= n)
            col += rows[row++].Count;

          if(row < rows.Count)
            return rows[row][n - col];
        }
        catch
        { //indeks poza tablicą
        }
      }
      return null;
    }

    /// <summary>
    /// Metoda ustawia focus na komponencie zdania. Wydarzenie jest wywoływane gdy
    /// kursor myszy wchodzi na kontrolkę.
    /// </summary>
    private void SentenceTokenLinks_MouseEnter(object sender, EventArgs e)
    {
      panel1.Focus();
    }

    /// <summary>
    /// Tworzy strukturę komponentów zdania - budowanie wierszy z tokenami zdania.
    /// </summary>
    /// <param name="g">Używany do obliczenia rozmiarów, potrzebnych do
    /// stworzenia wierszy.</param>
    private void CreateSentenceStructure(Graphics g)
    {
      if(currentSentenceIndex > -1 && sentences != null && currentSentenceIndex < sentences.Count)
      {
        Sentence currentSentence = sentences[currentSentenceIndex];

        Token[] ts = currentSentence.ToArray();
        float linkX = 0;
        float linkY = 0;
        int row = 0;

        rows = new List<List<SentenceTokenLink>>();
        rows.Add(new List<SentenceTokenLink>());

        for(int i = 0; i < ts.Length; i++)
        {
          SizeF s = g.MeasureString(ts[i].Orth, Font);
          // A token wraps when its right edge would pass the panel width. The x position is
          // truncated to whole pixels for this test.
          if((int)linkX + s.Width > panel1.Width)
          {
            linkY += rowHeight;
            linkX = 0;
            rows.Add(new List<SentenceTokenLink>());
            row++;
            if(Math.Ceiling(linkY) > panel1.Height)
              panel1.Height = (int)Math.Ceiling(linkY);
          }
          SentenceTokenLink link = new SentenceTokenLink(linkX,
                                       linkY,
                                       s.Width,
                                       s.Height,
                                       ts[i], i);

          rows[row].Add(link);
          g.DrawString(ts[i].Orth, Font, Brushes.Black, linkX, linkY);
          // Tokens are separated by a 2-pixel gap.
          linkX += s.Width + 2;
        }
        // The final height is the bottom of the last row. The panel is docked to the top of an
        // auto-scrolling control, so a taller panel brings up the scrollbar.
        panel1.Height = (int)Math.Ceiling(linkY + rowHeight);
      }
    }
  }
}
