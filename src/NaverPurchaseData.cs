/// <summary>
/// Pairs a timestamp with a receipt that starts as a non-null, empty instance.
/// </summary>
public class NaverPurchaseData {
	public long timestamp;
	public NaverReceipt receipt = new NaverReceipt();
}
