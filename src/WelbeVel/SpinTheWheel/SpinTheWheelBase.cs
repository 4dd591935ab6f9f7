/*
 * Keeps the spin wheel's state, which is the remaining spin count, a pending result that survives
 * restarts, the last claimed slot and when the next free daily spin is due. Awake calls
 * TryToAddFreeDailySpin. That method loads saved state, schedules a check every 100 seconds and
 * grants one spin once the due time has passed. GetGenerateItem picks a slot by weighted draw and
 * keeps returning it until ItemClaimed clears it. Changes to SpinCount fire OnSpinChanged for
 * listeners such as the notification badge. Save writes the wheel state but not the spin count,
 * which has its own SaveSpin and LoadSpin pair.
 */
using Archimed.Etttttry;
using I2.Loc;
using IngameDebugConsole;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using WelbeVel.Audio;
using WelbeVel.SpinTheWheel;
using WelbeVel.TimeTools;

namespace WelbeVel.SpinTheWheel
{
    public class SpinTheWheelBase : MonoBehaviour
    {
        /// <summary>
        /// The count in use until LoadSpin is called. LoadSpin's default for a missing key is 2,
        /// not 3.
        /// </summary>
        protected int _spinCount = 3;

        /// <summary>
        /// Index of the drawn but unclaimed slot. -1 means nothing is pending.
        /// </summary>
        protected int _generateItem = -1;
        /// <summary>
        /// Index of the slot claimed last. It gets a third of its weight in the next draw, and -1
        /// means none.
        /// </summary>
        protected int _lastGenerateItem = -1;

        public System.Action OnSpinChanged;

        public WheelItemBase[] WheelItems;


        /// <summary>
        /// Scratch weight from the draw loops. It is also saved and loaded.
        /// </summary>
        protected int _chancesOfWinningCurrentItem = 0;

        /// <summary>
        /// UTC ticks at which the next free spin is granted. 0, the value when nothing is saved,
        /// makes the first check grant a spin at once.
        /// </summary>
        protected long _NextFreeSpin = 0;

        public virtual int SpinCount
        {
            get
            {
                return _spinCount;
            }
            set
            {
                _spinCount = value;

                SpinChanged();
            }
        }

        protected virtual void Awake()
        {
            TryToAddFreeDailySpin();
        }

        public virtual void TryToAddFreeDailySpin()
        {
            Load();

            // Awake and the notification component both call this method. The guard keeps a single
            // repeating timer.
            if(!IsInvoking("TryToAddFreeDailySpinUpdate"))
            {
                InvokeRepeating("TryToAddFreeDailySpinUpdate", 0f, 100f);
            }

            TryToAddFreeDailySpinUpdate();
        }

        protected virtual void TryToAddFreeDailySpinUpdate()
        {
            var diff = _NextFreeSpin - WelbeVel.TimeTools.ProtectedTime.GetUTCTime().Ticks;

            // A negative difference means the due time has passed.
            if (diff < 0)
            {
                // The next due time is set from now, not from the old due time. A player away for
                // three days therefore gets one spin, not three.
                _NextFreeSpin = WelbeVel.TimeTools.ProtectedTime.GetUTCTime().AddDays(1).Ticks;

                // This goes through the property, so listeners fire and Save runs. The count
                // itself is not written by Save.
                SpinCount++;
                Save();
            }
        }

        /// <summary>
        /// A pending result is returned unchanged until it is claimed, so reopening the wheel
        /// cannot reroll.
        /// </summary>
        protected virtual int GetGenerateItem()
        {
            if (_generateItem >= 0)
            {
                return _generateItem;
            }

            int length = WheelItems.Length;

            uint amountOfTickets = 0;

            WheelItemBase item = null;

            var randomValue = 0;

            for(int j = 0; j < length; j++)
            {
                item = WheelItems[j];

                // The previous winner's weight is a third of its ChancesOfWinning, e.g. 9 gives 3.
                if(_lastGenerateItem == j)
                {
                    // For example, ChancesOfWinning 9 becomes 3, and 1 becomes 0.33, which rounds
                    // to 0, so that slot cannot win twice in a row.
                    _chancesOfWinningCurrentItem = Mathf.RoundToInt(Mathf.Max(item.ChancesOfWinning / 3f, 0f));
                }
                else
                {
                    _chancesOfWinningCurrentItem = (int)item.ChancesOfWinning;
                }

                amountOfTickets += (uint)_chancesOfWinningCurrentItem;
            }

            // The integer Range excludes its maximum, so the ticket lies in [0, total-1]. If every
            // weight is 0, the ticket is 0, no slot matches and _generateItem stays -1.
            randomValue = UnityEngine.Random.Range(0, (int)amountOfTickets);

            amountOfTickets = 0;

            // The weights are recomputed exactly as in the first pass and summed until the ticket
            // falls inside a slot. For example, with weights 2, 3 and 5 and ticket 4, the running
            // sums are 2 and then 5, so slot 1 wins.
            for (int j = 0; j < length; ++j)
            {
                item = WheelItems[j];

                if (_lastGenerateItem == j)
                {
                    _chancesOfWinningCurrentItem = Mathf.RoundToInt(Mathf.Max(item.ChancesOfWinning / 3f, 0f));
                }
                else
                {
                    _chancesOfWinningCurrentItem = (int)item.ChancesOfWinning;
                }

                amountOfTickets += (uint)_chancesOfWinningCurrentItem;

                if(randomValue < amountOfTickets)
                {
                    _generateItem = j;

                    break;
                }
            }

            // The draw is stored at once, so a restart before claiming returns the same slot.
            Save();

            Debug.Log("_generateItem =" + _generateItem);

            return _generateItem;
        }

        /// <summary>
        /// Clears the pending result so the next spin rolls again, the claimed slot kept as the last
        /// win. The count never goes below 0.
        /// </summary>
        protected virtual void ItemClaimed(int item)
        {
            
           // The field is changed directly instead of through SpinCount, so OnSpinChanged does not
           // fire on a claim.
           _spinCount--;
           if (_spinCount < 0) { _spinCount = 0; };

           _generateItem = -1;
           _lastGenerateItem = item;

            Save();
        }

        protected virtual void SpinChanged()
        {
            if (OnSpinChanged != null)
            {
                OnSpinChanged();
            }

            Save();
        }

        /// <summary>
        /// The parameter is not read. The spin count is stored only by SaveSpin.
        /// </summary>
        public virtual void Save(bool doSaveSpin = true)
        {
            SecurePlayerPrefs.SetInt("SpinTheWheel_LastGenerateItem", _lastGenerateItem);
            SecurePlayerPrefs.SetInt("SpinTheWheel_GenerateItem", _generateItem);
            SecurePlayerPrefs.SetInt("SpinTheWheel_ChancesOfWinningCurrentItem", _chancesOfWinningCurrentItem);
            SecurePlayerPrefs.SetString("SpinTheWheel_NextFreeSpin", _NextFreeSpin.ToString());
        }

        public virtual void Load(bool doLoadSpin = true)
        {
            _lastGenerateItem = SecurePlayerPrefs.GetInt("SpinTheWheel_LastGenerateItem", -1);
            _generateItem = SecurePlayerPrefs.GetInt("SpinTheWheel_GenerateItem", -1);
            _chancesOfWinningCurrentItem = SecurePlayerPrefs.GetInt("SpinTheWheel_ChancesOfWinningCurrentItem", 0);
            var nextFreeSpin = "0";

            nextFreeSpin = SecurePlayerPrefs.GetString("SpinTheWheel_NextFreeSpin", "0");

            // Empty or "0" gives 0. Any other value goes to long.Parse, which throws on text that
            // is not a number.
            _NextFreeSpin = (!string.IsNullOrEmpty(nextFreeSpin) && nextFreeSpin != "0") ? long.Parse(nextFreeSpin) : 0;
        }

        public virtual void SaveSpin()
        {
            SecurePlayerPrefs.SetInt("SpinTheWheel_SpinCount", _spinCount);
        }

        public virtual void LoadSpin()
        {
            _spinCount = SecurePlayerPrefs.GetInt("SpinTheWheel_SpinCount", 2);
        }

        public virtual void AddFreeSpin(int amount)
        {
            // This goes through the setter, so listeners are notified and Save runs.
            SpinCount += amount;
        }
    }
}
