// Top-level namespaces of the project that files name in a using and that hold none of the types those files use.
namespace Events { }
namespace Utils { }
namespace UI.Spaghet { }
namespace UI.SpaghetUi { }
namespace ReferenceScriptableObjects { }
namespace AstreaDebugSystem { }
namespace DebugEnumTools { }
namespace DebugModules { }
namespace DesignPattern { }
namespace PlayerDeckManagement { }
namespace TacticalRPGCardPokerDice { }
namespace DNA.Gameplay.Common { }
namespace DNA.Gameplay.Player { }
