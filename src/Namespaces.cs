// Namespaces the scripts name in their usings and take nothing from.
namespace CSR.BackEnd { }
namespace Stores { }
namespace OblefenAssets.Saving { }
namespace Elnevik.Utilities { }
