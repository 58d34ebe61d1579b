using System;
namespace NetCore
{
	/// <summary>
	/// Header field sizes in wire order; the offsets below depend on this order.
	/// </summary>
	public class PackHead
	{
		/// <summary>
		/// 长度
		/// </summary>
		public const int Lenght = sizeof(Int32);

		/// <summary>
		/// 校验
		/// </summary>
		public const int Crc16 = sizeof(UInt16);

		/// <summary>
		/// 协议状态
		/// </summary>
		public const int State = sizeof(UInt32);

		/// <summary>
		/// 协议序号（服务器为直接下发，客户端请求协议不带序号）
		/// </summary>
		public const int Serid = sizeof(UInt64);

		/// <summary>
		/// 命令
		/// </summary>
		public const int Cmdsn = sizeof(UInt32);

		public const int Cmdid = sizeof(Int32);

		/// <summary>
		/// 模块
		/// </summary>
		public const int Module = sizeof(byte);

		/// <summary>
		/// 4+2+4+8+4+4+1 = 27 bytes; the encrypted, checksummed body starts here.
		/// </summary>
		public const int Total = Lenght + Crc16 + State + Serid + Cmdsn + Cmdid + Module;
		/// <summary>
		/// 包头之后开始做CRC校验
		/// </summary>
		public const int CrcDataCheckOffset = Total;
		/// <summary>
		/// Len 字段之后开始做Crc16 校验
		/// </summary>
		public const int CrcDataPosOffset = Lenght;

		/// <summary>
		/// 4+2+4+8+4 = 22; ModuleOffset is 22+4 = 26. The CRC is written at offset 4, right after
		/// the length.
		/// </summary>
		public const int CmdidOffset = Lenght + Crc16 + State + Serid + Cmdsn;
		public const int ModuleOffset = Lenght + Crc16 + State + Serid + Cmdsn + Cmdid;
	}
}
