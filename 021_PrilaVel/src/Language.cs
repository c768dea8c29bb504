using System.Globalization;
using System.Resources;

namespace PrilaVel
{
  /// <summary>
  /// Access to the embedded Language resources (Language.resx, English). A culture with no
  /// satellite resources falls back to the English texts.
  /// </summary>
  internal class Language
  {
    private static ResourceManager resourceMan;

    public static ResourceManager ResourceManager
    {
      get
      {
        if (resourceMan == null)
        {
          resourceMan = new ResourceManager("PrilaVel.Language", typeof(Language).Assembly);
        }

        return resourceMan;
      }
    }

    public static CultureInfo Culture { get; set; }
  }
}
