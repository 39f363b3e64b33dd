/// <summary>
/// Receipt record of a long purchase time and five strings, each starting empty rather than null.
/// </summary>
public class NaverReceipt {
	public long purchaseTime;
	public string orderId = string.Empty;
	public string productId = string.Empty;
	public string purchaseToken = string.Empty;
	public string developerPayload = string.Empty;
	public string signature = string.Empty;
}
