/*
 * Pluggable key lookup LocalizationManager uses, when set, for fallback translations.
 */
namespace PrilaVel
{
  public interface ILocalizedResourceProvider
  {
    object GetValue(string key, bool ReturnKeyOnFailure);
  }
}
