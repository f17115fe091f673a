/*
 * Carries a purchase result as strings; success is compared with "YES".
 */
using System;

public class PurchaseEventArgs : EventArgs
{
	public string productId{get; set;}
    public string success { get; set; }
    public string neededAction { get; set; }
}
