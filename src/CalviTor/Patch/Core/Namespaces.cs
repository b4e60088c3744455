// Namespaces the launcher's files import that hold nothing of their own yet.
namespace CalviTor.Patch.Core.Client { }
namespace CalviTor.Patch.Core.Client.Patcher { }
namespace CalviTor.Patch.Core.Client.IO { }
namespace CalviTor.Patch.Core.IO { }
namespace CalviTor.Patch.Core.Server { }
namespace CalviTor.Patch.Core.Server.Provider { }
namespace CalviTor.Patch.Core.Utilities { }
namespace CalviTor.Patch.Core.History { }
namespace CalviTor.Patch.Core.History.V2 { }
namespace Launcher.Core.Exceptions { }
namespace Misc { }
