/*
 * Keeps an in-memory schedule of local notifications keyed by string; the code shown makes no
 * platform call. Init adds reminders three and seven days ahead when is_active is 1.
 * PushLocalStart adds or replaces entries. CheckActive runs every five seconds from Update and
 * marks entries inactive once they are due. Entries with android id 4 are handled specially: a
 * later time requested while one is still active is parked in temp_rnd_lvl_notifications and
 * scheduled only after the current one is deactivated.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MyNotifications : MonoBehaviour {

	private float lastUpdateTime;	//when did we update the position (in seconds)
    private float curDelay = 5f;	//numbers of seconds (game time) to wait before switching to next automatically

	void Start () {
        // Start disables the component, so Update and its periodic CheckActive run only if
        // something enables it again.
        this.enabled = false;
	}

    public static void RequestPermission() {
    }

    public static bool is_init = false;
    /// <summary>
    /// Only the value 1 turns on scheduling in Init and checks in Update; the default -1 and any
    /// other value leave them off.
    /// </summary>
    public static int is_active = -1;   //default value
    public static Dictionary<string, MyNotif> active_notifications = new Dictionary<string, MyNotif>();

    //this variable is needed to solve problem of editing already existing one
    public static MyNotif temp_rnd_lvl_notifications = null;

    public static void Init() {
        if (is_active == 1) {
            PushLocalStart(DateTime.Now.AddDays(3), Translate.I.DoTranslate("NOTIF_1"), "3days", 1);
            PushLocalStart(DateTime.Now.AddDays(7), Translate.I.DoTranslate("NOTIF_2"), "7days", 2);
        }

        is_init = true;
    }

    public class MyNotif {
        public DateTime date_time;
        public int android_id;
        public bool is_active = true;
        public MyNotif(DateTime _date_time, int _android_id) {
            date_time = _date_time;
            android_id = _android_id;
        }
    }

    public static void CheckActive() {
        bool is_need_recreate_rnd_lvl_push = false;
        foreach (KeyValuePair<string, MyNotif> kvp in active_notifications) {
            TimeSpan diff = kvp.Value.date_time - DateTime.Now;
            // An entry is due when it is less than 15 seconds away, which includes past times with
            // a negative diff; for example, 10 s ahead or 2 min ago both qualify. PushLocalDelete
            // changes only the entry's flag, not the dictionary, so the foreach can continue.
            if (kvp.Value.is_active && diff.TotalSeconds < 15) {
                Main.DebugLog("Delete NOTIFICATION: " + kvp.Key);
                PushLocalDelete(kvp.Key, kvp.Value.android_id, true);


                if (kvp.Value.android_id == 4 && temp_rnd_lvl_notifications != null) {
                    is_need_recreate_rnd_lvl_push = true;
                }
            }
        }

        if (is_need_recreate_rnd_lvl_push) {
            Main.DebugLog("is_need_recreate_rnd_lvl_push");
            // The parked time is scheduled only if at least one minute remains. The old l_rnd
            // entry is now inactive, so PushLocalStart replaces it instead of parking it again.
            // The parked value is cleared either way.
            if (temp_rnd_lvl_notifications.date_time > DateTime.Now) {
                if ((temp_rnd_lvl_notifications.date_time - DateTime.Now).TotalMinutes >= 1) {
                    PushLocalStart(temp_rnd_lvl_notifications.date_time, Translate.I.DoTranslate("RANDOM_LVL_RESPAWN"), "l_rnd", 4);
                }
            }
            temp_rnd_lvl_notifications = null; //clean before reinit
        }
    }


    void Update() {
		// Time.time is scaled game time, so the five second interval follows the game clock.
		if (Time.time - lastUpdateTime > curDelay) {
            if (is_active == 1)
                CheckActive();

            lastUpdateTime = Time.time;
		}
    }

    //use after player entered the game and played for a while
    public static void ClearAll(bool is_cancel_too) {
        // With false nothing is removed, and temp_rnd_lvl_notifications is left as it is in both
        // cases.
        if (is_cancel_too) {
            active_notifications.Clear();
        }
    }

    public static void PushLocalDelete(string key, int android_id, bool is_deactivate) {
        if (is_deactivate && active_notifications.ContainsKey(key)) {
            active_notifications[key].is_active = false;
        }
            
        Main.DebugLog("PushLocalDelete with key: " + key);
    }

    public static void PushLocalStart(DateTime date_time_push, string message, string key, int android_id) {
        if (!active_notifications.ContainsKey(key)) {
            active_notifications.Add(key, new MyNotif(date_time_push, android_id));
        } else {
            // For id 4, a still-active entry asked to move later is not overwritten; the new time
            // waits in temp_rnd_lvl_notifications until CheckActive deactivates the current one.
            // An earlier or equal time, or an inactive entry, is replaced below.
            if (android_id == 4 && active_notifications[key].is_active) {
                if (active_notifications[key].date_time < date_time_push) {
                    temp_rnd_lvl_notifications = new MyNotif(date_time_push, android_id);
                    Main.DebugLog("Set temp_rnd_lvl_notifications: " + date_time_push + ", android_id: " + android_id);
                    return;
                }
            }

            active_notifications[key] = new MyNotif(date_time_push, android_id);
        }

        Main.DebugLog("PushLocalStart: " + date_time_push + ", key: " + key);
    }
}
