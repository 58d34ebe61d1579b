/*
 * Tracks how far the player has got through four step sequences: a "sys" and a "guide" sequence
 * keyed by room id, and a matching pair keyed by level, each held as an id and a position. Server
 * responses with code 0 carry these as "id|pos" strings that are split on '|' into the fields, and
 * the guide-room string may add a third boolean for hasBattleFailed. The Send methods build the
 * same strings and send them over the socket. GuideSysInitRes loads all four at once and then sets
 * initBoo, while Reset clears them.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuideAgent
{
	/// <summary>
	/// Starts true. Reset sets it false, and a successful GuideSysInitRes sets it true again after
	/// parsing.
	/// </summary>
	public bool initBoo = true;
	
	/// <summary>
	/// An id of -1 means nothing is finished yet. Reset puts the ids back to -1 and the positions
	/// back to 0.
	/// </summary>
	public int curFinishSysRoomID = -1;
	public int curFinishSysRoomPos;
	public int curFinishGuideRoomID = -1;
	public int curFinishGuideRoomPos;
	/// <summary>
	/// Comes from the optional third field of the guide-room string and is sent back as that field
	/// by SendGuideUpdateReq.
	/// </summary>
	public bool hasBattleFailed;

	public int curFinishSysLevel = -1;
	public int curFinishSysLevelPos;
	public int curFinishGuideLevel = -1;
	public int curFinishGuideLevelPos;
	
	
	public void Reset() {
		initBoo = false;
		
		curFinishSysRoomID = -1;
		curFinishSysRoomPos = 0;
		curFinishGuideRoomID = -1;
		curFinishGuideRoomPos = 0; 
		
		curFinishSysLevel = -1;
		curFinishSysLevelPos = 0;
		curFinishGuideLevel = -1;
		curFinishGuideLevelPos = 0; 
	}

	public void GuideSysInitRes(Packet packet) {
		// With any nonzero code, every field and initBoo stay unchanged.
		int _code = packet.jsonObj.getInt("code");
		if(_code == 0) {
			JSONObject _content = packet.jsonObj.getJSONObject("content");
			string[] _sysInitStr = _content.getString("sysOpenState").Split('|');
			string[] _guideInitStr = _content.getString("guiderInfo").Split('|');

			string[] _sysLevelInitStr = _content.getString("levelSysOpenState").Split('|');
			string[] _guideLevelInitStr = _content.getString("levelGuiderInfo").Split('|');

			// A string that does not split into exactly two parts leaves the pair as it was. A
			// part that int.TryParse rejects writes 0: "3|5" gives room 3, pos 5, while "x|5"
			// gives 0, 5.
			if(_sysInitStr.Length == 2) {
				int.TryParse(_sysInitStr[0], out curFinishSysRoomID);
				int.TryParse(_sysInitStr[1], out curFinishSysRoomPos);
			}
			if(_guideInitStr.Length == 2 ||
			   _guideInitStr.Length == 3) {
				int.TryParse(_guideInitStr[0], out curFinishGuideRoomID);
				int.TryParse(_guideInitStr[1], out curFinishGuideRoomPos);
				// Cleared before the optional third field, so a two-part string wipes an earlier
				// true. An unparsable third part also gives false.
				hasBattleFailed = false;
				if(_guideInitStr.Length > 2) {
					bool.TryParse(_guideInitStr[2], out hasBattleFailed);
				}
			}

			if(_sysLevelInitStr.Length == 2) {
				int.TryParse(_sysLevelInitStr[0], out curFinishSysLevel);
				int.TryParse(_sysLevelInitStr[1], out curFinishSysLevelPos);
			}
			if(_guideLevelInitStr.Length == 2) {
				int.TryParse(_guideLevelInitStr[0], out curFinishGuideLevel);
				int.TryParse(_guideLevelInitStr[1], out curFinishGuideLevelPos);
			}


			//Min0 System Open
			MainThread.instance.nguiManager.mainCityAgent.UpdateAlreadyOpenSys();
			// Set only after the main city has refreshed its open systems from the new values.
			initBoo = true;
		}
	}
	
	public void SysUpdateRes(Packet packet) {
		int _code = packet.jsonObj.getInt("code");
		if(_code == 0) {
			// Here content is read as a plain "id|pos" string, not as an object.
			string jsonStr = packet.jsonObj.getString("content");
			string[] _guideStr = jsonStr.Split('|');
			if(_guideStr.Length == 2) {
				int.TryParse(_guideStr[0], out curFinishSysRoomID);
				int.TryParse(_guideStr[1], out curFinishSysRoomPos);
			}
		}
	}
	
	public void GuideUpdateRes(Packet packet) {
		int _code = packet.jsonObj.getInt("code");
		if(_code == 0) {
			string _jsonStr = packet.jsonObj.getString("content");
			string[] _guideStr = _jsonStr.Split('|');
			if(_guideStr.Length == 2 ||
			   _guideStr.Length == 3) {
				int.TryParse(_guideStr[0], out curFinishGuideRoomID);
				int.TryParse(_guideStr[1], out curFinishGuideRoomPos);
				hasBattleFailed = false;
				if(_guideStr.Length > 2) {
					bool.TryParse(_guideStr[2], out hasBattleFailed);
				}
			}
		}
	}

	public void levelSysUpdateRes(Packet packet) {
		int _code = packet.jsonObj.getInt("code");
		if(_code == 0) {
			string jsonStr = packet.jsonObj.getString("content");
			string[] _guideStr = jsonStr.Split('|');
			if(_guideStr.Length == 2) {
				int.TryParse(_guideStr[0], out curFinishSysLevel);
				int.TryParse(_guideStr[1], out curFinishSysLevelPos);
			}
		}
	}
	
	public void levelGuideUpdateRes(Packet packet) {
		int _code = packet.jsonObj.getInt("code");
		if(_code == 0) {
			string jsonStr = packet.jsonObj.getString("content");
			string[] _guideStr = jsonStr.Split('|');
			if(_guideStr.Length == 2) {
				int.TryParse(_guideStr[0], out curFinishGuideLevel);
				int.TryParse(_guideStr[1], out curFinishGuideLevelPos);
			}
		}
	}
	
	public void SendSysUpdateReq(string roomID, int pos) {
		// The room id "100000" is sent as "0". Every other id is sent unchanged.
		if(roomID == "100000") {
			roomID = "0";
		}

		Dictionary<string, object> dataDic = new Dictionary<string, object>();
		// For example, roomID "12" and pos 3 are sent as "12|3".
		dataDic.Add("openState", roomID + "|" + pos.ToString()); //房间|步骤
		Packet packet = new Packet(2, 30, new JSONObject(dataDic));	
		MainThread.instance.net.SocketSend (packet);
	}

	public void SendSysUpdateLevelReq(string lv, int pos) {
		Dictionary<string, object> dataDic = new Dictionary<string, object>();
		dataDic.Add("levelOpenSystemStat", lv + "|" + pos.ToString());
		Packet packet = new Packet(4, 30, new JSONObject(dataDic));	
		MainThread.instance.net.SocketSend (packet);
	}

	public void SendGuideUpdateReq(string roomID, int pos) {
		if(roomID == "100000") {
			roomID = "0";
		}

		Dictionary<string, object> dataDic = new Dictionary<string, object>();
		// bool.ToString yields "True" or "False", which bool.TryParse in GuideUpdateRes reads
		// back. For example, "12|3|False".
		dataDic.Add("guiderInfo", roomID + "|" + pos.ToString() + "|" + hasBattleFailed.ToString()); //房间|步骤|是否战斗失败过
		
		Packet packet = new Packet(1, 30, new JSONObject(dataDic));	
		MainThread.instance.net.SocketSend (packet);		
	}

	public void SendGuideUpdateLevelReq(string lv, int pos) {
		Dictionary<string, object> dataDic = new Dictionary<string, object>();
		dataDic.Add("levelGuiderInfo", lv + "|" + pos.ToString());
		
		Packet packet = new Packet(3, 30, new JSONObject(dataDic));	
		MainThread.instance.net.SocketSend (packet);		
	}
	
	//用于论坛上面的创建角色时，跳过新手引导
	public void SetGuideSysInitValue() {
		// Sets local progress to int.MaxValue and pushes the same values to the server.
		// hasBattleFailed must be set before SendGuideUpdateReq so that the third field goes out
		// as "True". Each id is sent as the string "2147483647".
		hasBattleFailed = true;
		curFinishSysRoomID = int.MaxValue;
		curFinishSysRoomPos = int.MaxValue;
		curFinishGuideRoomID = int.MaxValue;
		curFinishGuideRoomPos = int.MaxValue;

		curFinishSysLevel = int.MaxValue;
		curFinishSysLevelPos = int.MaxValue;
		curFinishGuideLevel = int.MaxValue;
		
		SendSysUpdateReq(int.MaxValue.ToString(), int.MaxValue);
		SendSysUpdateLevelReq(int.MaxValue.ToString(), int.MaxValue);
		SendGuideUpdateReq(int.MaxValue.ToString(), int.MaxValue);
		SendGuideUpdateLevelReq(int.MaxValue.ToString(), int.MaxValue);
		// The refresh runs after the fields are set, so it sees the maxed-out progress.
		MainThread.instance.nguiManager.mainCityAgent.UpdateAlreadyOpenSys();
	}
}
