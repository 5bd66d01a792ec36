using System.Windows.Forms;

namespace ManufakturzystaBeta.Perspectives
{
  /// <summary>
  /// Perspektywa stanowi szkielet działania modułu aplikacji. 
  /// Pozwala na manipulowanie formatem i informacjami wyświetlanymi na ekranie. 
  /// Klasa dostarcza abstrakcyjnych metod Open() i Close().
  /// </summary>
  public abstract class Perspective : UserControl
  {
    #region Methods
    /// <summary>
    /// Metoda zamykająca modułu aplikacji. 
    /// </summary>
    public abstract bool Close();

    /// <summary>
    /// Metoda otwierająca modułu aplikacji. 
    /// </summary>
    public abstract bool Open();
    #endregion
  }
}
