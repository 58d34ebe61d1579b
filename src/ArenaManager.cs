/*
 * Holds the arena room mode as one static value, starting at None.
 */
using UnityEngine;

// 竞技场 管理器
public class ArenaManager
{
    public static ArenaMode arenaRoomMode = ArenaMode.None;
}
