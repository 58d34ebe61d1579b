using System;
using System.Collections.Generic;
using System.IO;
using Mono.Cecil.Cil;

// Stand-in for the L# (CLRSharp) hot-script interpreter (plain: it interprets nothing). LoadModule
// loads no script, so only the host's own (system) types are known: GetType(Type) wraps them, and
// GetType(name) finds no script type and answers null.
namespace CLRSharp
{
    public class CLRSharp_Environment
    {
        public ICLRSharp_Logger logger { get; private set; }

        private readonly Dictionary<Type, ICLRType> systemTypes = new Dictionary<Type, ICLRType>();

        public CLRSharp_Environment(ICLRSharp_Logger logger)
        {
            this.logger = logger;
        }

        public void LoadModule(Stream dllStream, Stream pdbStream, ISymbolReaderProvider debugInfoLoader)
        {
            logger.Log_Warning("CLRSharp stand-in: no interpreter, the script module is not loaded");
        }

        public ICLRType GetType(string fullname)
        {
            logger.Log_Error("CLRSharp stand-in: no script type " + fullname);
            return null;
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
