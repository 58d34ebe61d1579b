/*
 * Loads a script interpreter environment from packaged data and offers helpers that bridge host
 * types and interpreter values. Init builds the shared Environment and Context. It must run before
 * Make, because Make resolves types through Environment. SwitchType turns values coming back from
 * the interpreter, which may arrive boxed as VBox, into the host type the caller asks for.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using CLRSharp;
using Mono.Cecil.Pdb;
using PackTool;
using UnityEngine;

namespace LS
{
	public class HotScriptMgr
	{
		/// <summary>
		/// 解释器环境
		/// </summary>
		public static CLRSharp_Environment Environment { get; protected set; }

        /// <summary>
        /// 当前解释器线程环境
        /// </summary>
        public static ThreadContext Context { get; protected set; }

		/// <summary>
		/// Sends interpreter errors, warnings and exceptions to Debuger and drops plain Log
		/// messages.
		/// </summary>
		public class Logger : ICLRSharp_Logger
		{
			public void Log(string str)
			{
			}

			public void Log_Error(string str)
			{
				Debuger.LogError(str);
			}

			public void Log_Warning(string str)
			{
				Debuger.LogWarning(str);
			}

			public void Log_Exception(System.Exception e)
			{
				Debuger.LogException(e);
			}
		}


		public static void Init()
		{
			Environment = new CLRSharp_Environment(new Logger());

			// If the module stream is missing, only an error is logged. Environment and Context
			// are still created, so later calls get an environment with no module loaded.
			Stream ds = PackTool.TextLoad.GetStream("Data/DyncDll.ds");
			if (null != ds)
			{   
				// The debug-symbol stream may be null. It is passed to LoadModule as it is, and it
				// is closed only when it exists.
				Stream dp = PackTool.TextLoad.GetText("Data/DyncDll.dp");
				Environment.LoadModule(ds, dp, new PdbReaderProvider());
				ds.Close(); ds = null;
				if (null != dp)
				{
					dp.Close(); dp = null;
				}
			}
			else
			{
				Debuger.ErrorLog("查找脚本资源失败！");
			}

			// Context is built after loading so that it wraps the environment that already holds
			// the module.
			Context = new ThreadContext(Environment);
		}

        /// <summary>
        /// 核心方法，将实体类型链接到type 的代理
        /// </summary>
        public static MethodParamList Make(params Type[] types)
        {
            // An empty argument list returns the shared empty list from constEmpty instead of a
            // new zero-length array.
            if (types.Length == 0) return MethodParamList.constEmpty();
            // Each host Type is mapped to its interpreter type, and the order of the arguments is
            // kept.
            var ret = new ICLRType[types.Length];
            for (var i = 0; i < types.Length; i++)
                ret[i] = Environment.GetType(types[i]);

            return MethodParamList.Make(ret);
        }

		/// <summary>
		/// Null gives default(T). An instance that is already a T is cast directly. A VBox is
		/// unboxed for one of nine numeric or bool targets. Anything else is logged and gives
		/// default(T). For example, a VBox with T = int returns ToInt() as the result.
		/// </summary>
		public static T SwitchType<T>(System.Object src)
		{
			if (src == null)
			{
				return default(T);
			}
			Type targetType = typeof(T);
			Type srcType = src.GetType();
			// This test comes before the VBox branch, so asking for VBox itself returns the same
			// object.
			if (src is T)
			{
				return (T)src;
			}
			if (srcType == typeof(VBox))
			{
				VBox src_obj = (VBox)src;
				if (targetType == typeof(uint))
				{
					// The value goes through object because a generic T cannot be converted
					// directly from uint. The unbox succeeds because targetType was just checked.
					return (T)(System.Object)src_obj.ToUInt();
				}
				else if (targetType == typeof(int))
				{
					return (T)(System.Object)src_obj.ToInt();
				}
				else if (targetType == typeof(ushort))
				{
					return (T)(System.Object)src_obj.ToUInt16();
				}
				else if (targetType == typeof(short))
				{
					return (T)(System.Object)src_obj.ToInt16();
				}
				else if (targetType == typeof(ulong))
				{
					return (T)(System.Object)src_obj.ToUInt64();
				}
				else if (targetType == typeof(long))
				{
					return (T)(System.Object)src_obj.ToInt64();
				}
				else if (targetType == typeof(float))
				{
					return (T)(System.Object)src_obj.ToFloat();
				}
				else if (targetType == typeof(double))
				{
					return (T)(System.Object)src_obj.ToDouble();
				}
				else if (targetType == typeof(bool))
				{
					return (T)(System.Object)src_obj.ToBool();
				}
			}
			// Also reached for a VBox whose target is not in the list above, such as byte.
			Debuger.ErrorLog("{0}->{1} error!", srcType.Name, targetType.Name);
			return default(T);
		}
	}
}
