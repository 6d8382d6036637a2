public enum ProductType
{
	Consumable,
	Durable
}
