using System.Linq;
using System.Numerics;
using Unity.Netcode;
using UnityEngine;
using Varwin;
using Varwin.Core.Behaviours;
using Varwin.Public;
using Varwin.Types;
using Varwin.Types.VarwinModel_cc40f198fdd24b7c94cac1455df48feb;
using Varwin.Types.VEmptyObject_c4fb24282d184af6b794d36116457969;
using Varwin.Types.VSphere_ce27bcadc19c431382373f844725cc50;

// Scene 119 as the player loads it: the objects with their behaviours and wrappers, and the scene logic.
public class Scene
{
    public static readonly int[] Models = { 84, 90, 92, 94, 96 };

    public readonly FrameLoop Loop = new FrameLoop();
    public readonly WrappersCollection Collection = new WrappersCollection();
    public readonly LogicOfScene119 Logic;

    public Scene()
    {
        foreach (var (id, index) in Models.Select((id, index) => (id, index)))
        {
            var model = Create(new Vector3(2 * index, 0, 0));
            model.AddComponent<RotateBehaviour>();
            model.AddComponent<MotionBehaviour>();
            model.AddComponent<PhysicsBehaviour>();
            model.AddComponent<InteractionBehaviour>();
            Collection.Add(id, new VarwinModelWrapper(model));
        }
        Collection.Add(86, new SoundWrapper(Create(Vector3.Zero)));
        Collection.Add(87, new SoundWrapper(Create(Vector3.Zero)));
        Collection.Add(88, new VSphereWrapper(CreateSphere()));
        Collection.Add(137, new TextWrapper(Create(Vector3.Zero)));
        Collection.Add(143, new TextWrapper(Create(Vector3.Zero)));
        for (var index = 0; index < 6; index++)
            Collection.Add(150 + index, new VEmptyObjectWrapper(Create(new Vector3(3 * (index % 3) - 3, 0, 4 + 3 * (index / 3)))));
        Logic = new GameObject(Loop).AddComponent<LogicOfScene119>();
    }

    // The player's start of the logic: it runs from the next frames on.
    public void Start() => Logic.Initialize(Collection);

    public GameObject Create(Vector3 position)
    {
        var gameObject = new GameObject(Loop);
        gameObject.transform.position = position;
        gameObject.AddComponent<VarwinObjectDescriptor>();
        return gameObject;
    }

    // The start object: a sphere whose descriptor names its network object, with its VarwinObject on an inactive child.
    GameObject CreateSphere()
    {
        var sphere = Create(new Vector3(0, 0, -3));
        var child = new GameObject(sphere);
        child.AddComponent<VarwinObject>();
        child.SetActive(false);
        sphere.AddComponent<InteractionBehaviour>();
        sphere.GetComponent<VarwinObjectDescriptor>().Components.Add(new ComponentReference { Name = "NetworkObject_0", Component = sphere.AddComponent<NetworkObject>() });
        return sphere;
    }

    // What the player does when the user uses the object.
    public void Use(int id) => ((Wrapper) Collection.Get(id)).GetBehaviour<InteractionBehaviour>()?.Use();

    public Wrapper Model(int id) => Collection.Get(id);
}
