/*
 * Abstract store item that exposes its name, description, price, ownership and purchase.
 * PurchasableProduct fills these from public fields, reads ownership from GameManager flags and
 * passes purchases to IAPManager by uniqueId.
 */
using UnityEngine;

public abstract class Purchasable
{
	public string uniqueId;
	public string name;
	
	public virtual string GetName()
	{
		return name;
	}
	public abstract string GetDescription();
	public abstract int GetPrice();
	public abstract string GetFormattedPrice();
	public abstract bool IsOwned();
	public abstract void Purchase();
}


public class PurchasableProduct : Purchasable
{
	public string formattedPrice;
	public int priceInCents;
	
	public ProductType type;
	public int value;
	public string save;
	public string description;
	
	public string googlePlaySKU;
	
	public override string GetDescription()
	{
		// Consumables put value into the description's {0} placeholder; other types return the
		// text unchanged.
		return (type == ProductType.Consumable ? string.Format(description, value) : description);
	}
	public override int GetPrice()
	{
		return priceInCents;
	}
	public override string GetFormattedPrice()
	{
		return formattedPrice;
	}
	public override bool IsOwned()
	{
		// Only these two ids map to ownership flags; every other id, consumables included, reports
		// not owned.
		if(uniqueId == "DurableRemoveAds")
		{
			return GameManager.productRemoveAdsPurchased;
		}
		else if(uniqueId == "DurablePremiumHoles")
		{
			return GameManager.productPremiumHolesPurchased;
		}
		return false;
	}
	public override void Purchase()
	{
		IAPManager.Purchase(uniqueId);
	}
}
