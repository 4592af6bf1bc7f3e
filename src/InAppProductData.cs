/// <summary>
/// A stone pack sold in the shop (key: productId).
/// </summary>
public class InAppProductData : IDataStruct
{
    public string productId;
    public string productName;
    public int price;
    public string currency;
    public int productAmount;
    public string imageName;

    public override string GetKey()
    {
        return productId;
    }
}
