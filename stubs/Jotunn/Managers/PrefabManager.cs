// Working replacement for Jotunn's PrefabManager: the event that tells mods the game's prefabs exist,
// and the lookup of a prefab by name among the game's networked prefabs.
using System;
using UnityEngine;

namespace Jotunn.Managers
{
    public class PrefabManager
    {
        public static PrefabManager Instance { get; } = new PrefabManager();

        public static event Action OnVanillaPrefabsAvailable;

        /// <summary>Raised by the host once the game's prefabs exist.</summary>
        public static void InvokeOnVanillaPrefabsAvailable()
        {
            OnVanillaPrefabsAvailable?.Invoke();
        }

        public GameObject GetPrefab(string name)
        {
            return ZNetScene.instance == null ? null : ZNetScene.instance.m_prefabs.Find(prefab => prefab.name == name);
        }
    }
}
