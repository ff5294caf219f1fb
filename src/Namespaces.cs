// Namespaces imported by some scripts; the types they use live in the global namespace.
namespace Data { }
namespace TableConfig { }
