// Namespaces that the compiled views import; they declare no types yet.
namespace PelteDor.Web.Middleware { }
namespace PelteDor.Web.Components.Common { }
namespace PelteDor.Web.Shared { }
namespace PelteDor.Application.Common { }
