using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;
using Mono.Cecil.Cil;

// Stand-in for the L# (CLRSharp) hot-script interpreter (plain: it interprets nothing). LoadModule
// runs the script module as .NET code, loaded beside the host's own assemblies; its types and the
// host's (system) types are reached by reflection: GetType(Type) wraps a host type, GetType(name)
// a type of the module (null when no module is loaded or it has no such type).
namespace CLRSharp
{
    public class CLRSharp_Environment
    {
        public ICLRSharp_Logger logger { get; private set; }

        private readonly Dictionary<Type, ICLRType> systemTypes = new Dictionary<Type, ICLRType>();
        private Assembly module;

        public CLRSharp_Environment(ICLRSharp_Logger logger)
        {
            this.logger = logger;
        }

        public void LoadModule(Stream dllStream, Stream pdbStream, ISymbolReaderProvider debugInfoLoader)
        {
            module = AssemblyLoadContext.GetLoadContext(typeof(CLRSharp_Environment).Assembly).LoadFromStream(dllStream);
        }

        public ICLRType GetType(string fullname)
        {
            Type type = module == null ? null : module.GetType(fullname);
            if (type == null)
            {
                logger.Log_Error("CLRSharp stand-in: no script type " + fullname);
                return null;
            }
            return GetType(type);
        }

        public ICLRType GetType(Type systemType)
        {
            ICLRType type;
            if (!systemTypes.TryGetValue(systemType, out type))
            {
                type = new Type_System(systemType);
                systemTypes.Add(systemType, type);
            }
            return type;
        }
    }
}
