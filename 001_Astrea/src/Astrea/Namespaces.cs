// Namespaces of the game that files name in a using and that hold none of the types those files use.
namespace Astrea.AssetsReferences { }
namespace Astrea.Scriptable_Objects.Scripts.Features.BattleActions.Tags { }
namespace Astrea.References { }
namespace Astrea.Balancing { }
namespace Astrea.VirtuesAndFaiths { }
namespace Astrea.Utilities { }
namespace Astrea.Translations { }
namespace Astrea.Sentinels { }
namespace Astrea.Purifications.Actions { }
namespace Astrea.InventoryElements { }
namespace Astrea.Instances { }
namespace Astrea.GameStates.ExplorationStates { }
namespace Astrea.GameStates.BattleStates { }
namespace Astrea.Extensions { }
namespace Astrea.CorruptedAnimals { }
namespace Astrea.Controllers { }
