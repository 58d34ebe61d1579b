/*
 * Holds either a Transform, read live on every Get, or a fixed Vector3, so callers have one way to
 * ask for a current world position.
 */
using UnityEngine;

/// <summary>
/// 用来计算坐标
/// </summary>
public class CalcPos {
	public static Vector3 Invalid_Pos = Vector3.forward * 10000;
	public enum enType {
		tran,
		pos3d,
	}
	
	Transform t;
	Vector3 pos;
	enType type;
	
	public CalcPos( Transform t ) {
		this.t = t;
		this.type = enType.tran;
	}
	
	public CalcPos( Vector3 p ) {
		this.pos = p;
		this.type = enType.pos3d;
	}
	
	/// <summary>
	/// 取得坐标，如果有问题，返回CalcPos.Invalid_Pos
	/// </summary>
	public Vector3 Get() {
		if ( type == enType.tran ) {
			// A destroyed or missing Transform yields the sentinel instead of throwing.
			if ( t == null ) {
				return Invalid_Pos;
			}
			return t.position;
		} else if ( type == enType.pos3d ) {
			return pos;
		}
		Debug.LogError("未知的类型");
		return Invalid_Pos;
	}
}
