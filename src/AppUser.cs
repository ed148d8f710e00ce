/*
 * Holds one player's progress, currencies, settings and timestamps as a serializable object. The
 * coins, ruby and lives setters call LocalStorage.Save, and most setters raise a GameEvents
 * notification so other code can react. Lives come back over time. The lives setter clamps the
 * value to 0..maxLives, credits every whole restore period since lastLifeAddedTime and schedules
 * livesTimer. The timer's callback, LivesTimerEplaced, adds lives back through the same setter.
 * setLivesFromLocalStorage brings a stored count up to date when it is loaded, and the
 * notification methods turn the timer state into notification times.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Основной объект с данными пользователя по результатам его игры.
/// </summary>
[Serializable]
public class AppUser
{
    /// <summary>
    /// Unix time when the current restore period started. Zero is replaced by the current time the
    /// next time lives are below maxLives.
    /// </summary>
    public int lastLifeAddedTime = 0;
    public int lastBonusAddedTime = 0;
    public int lastLoginTime = 0;
    public int lastSpinWheel;
    public int sid;    
    public int numberDaySendHelp;
    public bool hasActiveSession;
    public int UnlockLocationTime = 0;
    public bool isLoggedOn = false;
    public int maxLives = 5;
    public bool _pays;
    public int LastLogin = 0;
    public int LastEnterGame = 0;
    public int DateInstall;
    public int DayInstall = -1;
    //актуальное значение сообщений
    int _messages = 0;
    int _lives = 5;
    int _coins = 5000;
    int _ruby = 0;
    int _stars = 0;
    internal string lastLoginId = string.Empty;
    private bool soundSettings = true;
    private bool musicSettings = true;
    /// <summary>
    /// Non-null only while lives are below maxLives. LifeRestoreNotif and AllLifeNotif read its
    /// leftTime.
    /// </summary>
    public SimpleTimer livesTimer;
    public List<int> unlockedEpisodes = new List<int>();
    public List<int> unlockedBoosters = new List<int>();
    public List<long> levelsHistory = new List<long>();
    public List<int> tutorial = new List<int>();
    public List<int> boostersData = new List<int>();
    public bool firstConnect = true;

    public int messages
    {
        get
        {
            return _messages;
        }
        set
        {
            _messages = value;
            GameEvents.MessageChange(_messages);
        }
    }

    public int lastUnlockLevel
    {
        get
        {
            // Completed levels plus one; for example, 12 entries in levelsHistory give 13.
            return levelsHistory.Count + 1;
        }
    }

    public string location
    {
        get
        {
            return "main";
        }
    }

    public int coins
    {
        get
        {
            return _coins;
        }
        set
        {
            _coins = value;
            GameEvents.CoinsChange(_coins);
            LocalStorage.Save();
        }
    }

    public int ruby
    {
        get
        {
            return _ruby;
        }
        set
        {
            _ruby = value;
            GameEvents.RubyChange(_ruby);
            LocalStorage.Save();
        }
    }

    public int Stars
    {
        get
        {
            return _stars;
        }
        set
        {
            _stars = value;
            GameEvents.StarsChange(_stars);
        }
    }

    public bool Pays
    {
        get
        {
            return _pays;
        }
        set
        {
            // GameEvents.ChangePay fires only on a change from false to true. Setting true again,
            // or setting false, raises nothing.
            if (!_pays && value)
            {
                GameEvents.ChangePay();
            }
            _pays = value;
        }
    }

    public int lives
    {
        get
        {
            return _lives;
        }
        set
        {
            // Losing a life from a full count starts the restore period now, so the first life
            // returns one LIFE_RESTORE_TIME later.
            if (_lives == maxLives && value < _lives)
                lastLifeAddedTime = Main.GetUnixTime();
            _lives = Mathf.Clamp(value, 0, maxLives);
            if (_lives != maxLives)
            {
                if (livesTimer != null)
                    SimpleTimer.RemoveTimer(livesTimer); ;
                
                if(lastLifeAddedTime == 0)
                    lastLifeAddedTime = Main.GetUnixTime();
                // Credits whole periods since lastLifeAddedTime, then moves that stamp to the
                // start of the running partial period. With LIFE_RESTORE_TIME 1800 and 4000 s
                // elapsed, two lives are added, the stamp becomes now minus 400, and the timer is
                // set for 1400 s.
                _lives = Mathf.Clamp(_lives +(Main.GetUnixTime()-lastLifeAddedTime)/GameConfig.LIFE_RESTORE_TIME, 0, maxLives);
                if ((Main.GetUnixTime() - lastLifeAddedTime) / GameConfig.LIFE_RESTORE_TIME > 0)
                {
                    lastLifeAddedTime = Main.GetUnixTime() - (Main.GetUnixTime() - lastLifeAddedTime)%GameConfig.LIFE_RESTORE_TIME;
                }
                livesTimer = SimpleTimer.SetTimeout(LivesTimerEplaced, GameConfig.LIFE_RESTORE_TIME - (Main.GetUnixTime() - lastLifeAddedTime) % GameConfig.LIFE_RESTORE_TIME);
                livesTimer.IsGlobal = true;
            }
            // Reaching the cap, possibly through the credit above, drops the timer so that no
            // restore runs while lives are full.
            if (_lives == maxLives)
            {
                SimpleTimer.RemoveTimer(livesTimer);
                livesTimer = null;
            }
            LocalStorage.Save();
        }
    }

    public void LifeRestoreNotif()
    {
        if (lives == 0)
        {
            Notifications.SetNotificationTime(Notifications.Type.LIFE_RESTORE, (int)livesTimer.leftTime);
        }
    }

    public void AllLifeNotif()
    {
        if (lives != maxLives)
        {
            // Time until the timer's next life plus one full period for each further missing life.
            // With maxLives 5 and 2 lives, this is leftTime plus 2 periods.
            Notifications.SetNotificationTime(Notifications.Type.ALL_LIVES_RESTORE, (int)livesTimer.leftTime + (maxLives - (lives + 1)) * GameConfig.LIFE_RESTORE_TIME);
        }
    }

    public void UpdateSpinNotif()
    {
        int time = Notifications.notificationsList[Notifications.Type.DAILY_WHEEL].delaySeconds;
        // Reschedules only when a spin has happened and its delay has not yet run out. With a
        // delay of 86400 and a spin 3600 s ago, the notification is set 82800 s ahead.
        if (lastSpinWheel != 0 && Main.GetUnixTime() - lastSpinWheel < time)
        {
            Notifications.SetNotificationTime(Notifications.Type.DAILY_WHEEL, time - (Main.GetUnixTime() - lastSpinWheel));
        }
    }

    public void setLivesFromLocalStorage(int livesFromStorage)
    {
        // Writes the field directly, then credits elapsed periods once through the setter. Moving
        // lastLifeAddedTime first leaves less than one period for the setter to count again. The
        // two added seconds let a period that is at most two seconds short count as complete.
        _lives = livesFromStorage;
        int livesToAdd = (Main.GetUnixTime() + 2 - lastLifeAddedTime) / GameConfig.LIFE_RESTORE_TIME;
        if(livesToAdd != 0)
            lastLifeAddedTime = Main.GetUnixTime() - (Main.GetUnixTime() - lastLifeAddedTime) % GameConfig.LIFE_RESTORE_TIME;
        lives += livesToAdd;
    }

    public bool MusicSettings
    {
        get
        {
            return musicSettings;
        }
        set
        {
            musicSettings = value;
            if (musicSettings)
            {
                SoundCollection.PlayMusic((SoundEffects)SoundCollection.lastMusic);
            }
            else
            {
                SoundCollection.StopMusic();
            }                
            GameEvents.OnSoundSettingsChanged();
        }
    }

    public bool SoundSettings
    {
        get
        {
            return soundSettings;
        }
        set
        {
            soundSettings = value;
            GameEvents.OnSoundSettingsChanged();
        }
    }


    void LivesTimerEplaced()
    {                
        // The two extra seconds count a period even when the timer ends a moment early.
        // lastLifeAddedTime advances by exactly the credited periods, and then the setter
        // schedules the next timer.
        int livesToAdd = (Main.GetUnixTime()+2 - lastLifeAddedTime) / GameConfig.LIFE_RESTORE_TIME;
        lastLifeAddedTime = lastLifeAddedTime + livesToAdd * GameConfig.LIFE_RESTORE_TIME;
        lives += livesToAdd;
        LocalStorage.Save();
    }
}
