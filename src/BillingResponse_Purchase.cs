/*
 * Plain holder for one purchase result, all fields strings; each starts empty, so a field never
 * filled reads as an empty string, never null.
 */
using UnityEngine;

public class BillingResponse_Purchase
{
	public string purchaseToken = string.Empty;
	public string orderId = string.Empty;
	public string packageName = string.Empty;
	public string productId = string.Empty;
	public string purchaseType = string.Empty;
	public string purchaseTime = string.Empty;
	public string purchaseState = string.Empty;
	public string developerPayload = string.Empty;
	public string developerPurchaseJson = string.Empty;
	public string result = string.Empty;	// "success" or "failed", set by the store's checks
}
