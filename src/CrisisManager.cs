/*
 * Holds only a lazily created, replaceable singleton instance of a crisis manager marked obsolete,
 * with no other members.
 */
using System;
using UnityEngine;
/// <summary>
/// 灾难管理
/// </summary>
[Obsolete("Use CrisisController")]
public class CrisisManager {
    private static CrisisManager instance;
    public static CrisisManager Instance {
        get {
            if (instance == null) {
                instance = new CrisisManager();
            }
            return instance;
        }
        set {
            instance = value;
        }
    }
}
