namespace MiteTix
{
    /// <summary>
    /// A customer registered in Logistic; it receives the packages posted to it.
    /// </summary>
    public interface IHandleCustomer
    {
        void OnDispatch(Package package);
    }
}
