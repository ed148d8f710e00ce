namespace Soomla.Store
{
  /// <summary>
  /// Defines the type of purchase action (e.g in-app market or virtual items).
  /// </summary>
  public abstract class PurchaseType 
  {
    /// <summary>
    /// Not set by this class; callers or subclasses must assign it.
    /// </summary>
    public PurchasableVirtualItem AssociatedItem;

    public abstract void Buy(string payload);

    /// <summary>
    /// Checks if the user can afford a purchase.
    /// </summary>
    /// <returns>
    /// True if the user can afford the purchase, false otherwise
    /// </returns>
    public abstract bool CanAfford();

    /// <summary>
    /// Returned as text, so each subclass chooses the format.
    /// </summary>
    public abstract string GetPrice();
  }
}
