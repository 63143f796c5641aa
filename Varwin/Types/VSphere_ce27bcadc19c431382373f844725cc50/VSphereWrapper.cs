/*
 * Resolves a sphere object's components once, at construction, into read-only fields: its
 * descriptor, the first VarwinObject beneath it including inactive ones, and a network object
 * found by entry name.
 */
using System.Linq;
using UnityEngine;

namespace Varwin.Types.VSphere_ce27bcadc19c431382373f844725cc50
{
    public class VSphereWrapper : Wrapper
    {
        public readonly Varwin.Public.VarwinObjectDescriptor VarwinObjectDescriptor;
        public readonly Varwin.Public.VarwinObject VarwinObject_0;
        public readonly Unity.Netcode.NetworkObject NetworkObject_0;

        public VSphereWrapper(GameObject gameObject) : base(gameObject)
        {
            VarwinObjectDescriptor = gameObject.GetComponent<Varwin.Public.VarwinObjectDescriptor>();
            VarwinObject_0 = VarwinObjectDescriptor.GetComponentInChildren<Varwin.Public.VarwinObject>(true);
            // A missing entry yields null through the null-conditional; an entry holding another
            // component type throws on the cast.
            NetworkObject_0 = (Unity.Netcode.NetworkObject) VarwinObjectDescriptor.Components.FirstOrDefault(x => x.Name == "NetworkObject_0")?.Component;
        }
    }
}
