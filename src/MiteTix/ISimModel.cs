using UnityEngine;

namespace MiteTix
{
    /// <summary>
    /// A model of a SimPart: it follows the part's access state and reports its own model state.
    /// </summary>
    public interface ISimModel
    {
        SimPart part { get; }
        SimPart.FlowModel flowModel { get; }
        SimPart.AccessState accessState { get; }
        string modelState { get; }
        GameObject gameObject { get; }

        bool IsExists();
        bool IsUnlinkAction();
        void UpdateAccessState();
        void Assembly();
        void Link(SimPart.AccessState state);
        void Unlink();
    }
}
