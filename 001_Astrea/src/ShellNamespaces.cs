// Namespaces of the platform and shell code that files name in a using and that hold none of the types those files use.
namespace AG { }
namespace AG.Client.Runtime { }
namespace AG.Client.UI { }
namespace AG.Lib { }
namespace AG.Localization.Table { }
