namespace PriraTor.AuthorityServer.Settings.Models
{
  /// <summary>
  /// Indicates that the implementing type provides a method that allows a new instance of the implementing type to be created that contains the state of the current instance.
  /// </summary>
  /// <typeparam name="T">The type of the class implementing this interface. The <see cref="DeepClone"/> method must return a type <code>T</code>.</typeparam>
  public interface IDeepCloneable<out T>
  {
    /// <summary>
    /// Creates a new instance of <code>T</code> that contains a deep copy of the current instance of the class implementing this interface.
    /// </summary>
    /// <returns>A deep copy of the current class instance of type <code>T</code>.</returns>
    T DeepClone();
  }
}
