// Stand-in for the engine packages and platform SDK namespaces that the scene logic imports and does not use.
namespace TMPro { }
namespace UnityEngine.Networking { }
namespace UnityEngine.PlayerLoop { }
namespace Varwin.UI { }
namespace Varwin.UI.Runtime { }
namespace Varwin.WWW { }
namespace Varwin.PlatformAdapter { }
namespace Varwin.Core.Logic { }
namespace Varwin.Core.Behaviours.ConstructorLib { }
namespace Varwin.Core.Behaviours.ValueDeclarationLib { }
