namespace MiteTix
{
    /// <summary>
    /// A factory registered in Logistic under a name; it takes the orders for that name.
    /// </summary>
    public interface IHandleFactory
    {
        void OnOrder(string factoryName, IHandleCustomer customer);
    }
}
