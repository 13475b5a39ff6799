using UnityEngine;

namespace cytazo.indiegame
{
    /// <summary>
    /// An item that a lever switches, found by its id.
    /// </summary>
    public interface ISwitchControl
    {
        string Id { get; }

        Transform Transform { get; }

        void Switch();
    }
}
