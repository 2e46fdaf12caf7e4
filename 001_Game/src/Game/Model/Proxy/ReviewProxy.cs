/*
 * Decides whether, and which, review prompt to show, using one stored preference. UpdateState
 * stores "1" or "2" on the first clear of either of two configured quests, unless the stored value
 * is already "done". ReviewDialog creates the matching dialog prefab. Accepted stores "done",
 * which stops further prompts. Declined deletes the key, so a later qualifying first clear can set
 * it again.
 */
using Engine.Platforms.Unity.NGUI.Dialog;
using Engine.Platforms.Unity;
using Master;
using UnityEngine;

namespace Game.Model.Proxy
{
    public static class ReviewProxy
    {
        public readonly static string prefsKey = "review_suggest";
        /// <summary>
        /// A missing value and "done" both read as empty, so ReviewDialog returns null in either
        /// case.
        /// </summary>
        private static string suggestNo
        {
            get
            {
                string suggestNo = Prefs.Get(prefsKey, string.Empty);
                if (string.Empty == suggestNo || "done" == suggestNo)
                {
                    return string.Empty;
                }
                return suggestNo;
            }
        }

        public static CommonConfirmDialogView ReviewDialog()
        {
            // Any stored value other than "1" or "2" gives null, so callers must check before
            // showing a dialog.
            if ("1" == suggestNo)
            {
                return PrefabInstantiate.Create<CommonConfirmDialogView>("Scene/Review/ReviewDialog1");
            }
            else if ("2" == suggestNo)
            {
                return PrefabInstantiate.Create<CommonConfirmDialogView>("Scene/Review/ReviewDialog2");
            }
            return null;
        }

        public static CommonConfirmDialogView ReviewInquiryDialog()
        {
            return PrefabInstantiate.Create<CommonConfirmDialogView>("Scene/Review/ReviewInquiryDialog");
        }

        public static CommonConfirmDialogView ReviewConfirmDialog()
        {
            return PrefabInstantiate.Create<CommonConfirmDialogView>("Scene/Review/ReviewConfirmDialog");
        }

        public static void UpdateState(global::Network.Api.UserQuest user_quest)
        {
            // Only a clear count of exactly 1 counts. Repeat clears, and quests matching neither
            // configured id, leave the preference unchanged.
            if (user_quest.clear_count == 1)
            {
                if ("done" == Prefs.Get(prefsKey, string.Empty))
                {
                    return;
                }

                if (Consts.GetByName("REVIEW_SUGGEST_QUEST_ID_1").value_int == user_quest.quest_id)
                {
                    Prefs.Set(prefsKey, "1");
                }
                else if (Consts.GetByName("REVIEW_SUGGEST_QUEST_ID_2").value_int == user_quest.quest_id)
                {
                    Prefs.Set(prefsKey, "2");
                }
            }
        }


        public static void Declined()
        {
            Prefs.Delete(prefsKey);
        }

        public static void Accepted()
        {
            Prefs.Set(prefsKey, "done");
        }
    }
}
