namespace MiteTix
{
    /// <summary>
    /// A model that the player can click.
    /// </summary>
    public interface ISimModelCollider
    {
        SimPart part { get; }

        void HitCollider();
        bool IsActive();
    }
}
