/*
 * Keeps per-day integer counters by string key, stored as JSON under a PlayerPrefs key. Awake
 * loads the model and falls back to a new one when the parse result is null. GetCount and SetCount
 * both call CheckDate first, which clears all counters when TimeHelper.GetDays differs from the
 * stored day. SetCount saves after each write, so a rollover first seen by GetCount is saved only
 * on the next SetCount.
 */
using LitJson;
using UnityEngine;

namespace fenvovia
{
    public class DayCountContainer : MonoSingleton<DayCountContainer>
    {
        private const string DAY_DATA = "Day_Data";
        private DayCountModel model;

        void Awake()
        {
            model = JsonMapper.ToObject<DayCountModel>(PlayerPrefs.GetString(DAY_DATA));
            if (model==null)
            {
                model = new DayCountModel();
            }
        }

        void CheckDate()
        {
            if (model.date!=TimeHelper.GetDays())
            {
                model.date = TimeHelper.GetDays();
                model.data.Clear();
            }
        }

        void Save()
        {
            string s = JsonMapper.ToJson(model);
            PlayerPrefs.SetString(DAY_DATA,s);
        }

        public int GetCount(string key)
        {
            CheckDate();
            if(model.data.ContainsKey(key))
            {
                return model.data[key];
            }
            else
            {
                return 0;
            }
        }

        public void SetCount(string key,int count)
        {
            CheckDate();
            if(model.data.ContainsKey(key))
            {
                model.data[key] = count;
            }
            else
            {
                model.data.Add(key,count);
            }
            Save();
        }
    }
}
