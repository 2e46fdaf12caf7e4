using Engine.Common;
using Engine.Platforms.Unity;
using Engine.Platforms.Unity.NGUI;
using Engine.Sound;
using Game.Model.Proxy;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Scene.Gacha
{
    public class GachaCorridorView : MonoBehaviour
    {
#if UNITY_EDITOR
			public static bool forceGold = false;
			public static bool forceRainbow = false;
#else
        public static bool forceGold = false;
        public static bool forceRainbow = false;
#endif

        [SerializeField]
        List<Sprite> _doorLeftSrcList;

        [SerializeField]
        List<Sprite> _doorRightSrcList;

        [SerializeField]
        List<UI2DSprite> _doorLeftList;

        [SerializeField]
        List<UI2DSprite> _doorRightList;

        [SerializeField]
        UI2DSprite _light;

        [SerializeField]
        UI2DSprite _lightGoldSrc;

        [SerializeField]
        UI2DSprite _lightRainbowSrc;

        Coroutine _animation;

        [SerializeField]
        Animator _anim;

        [SerializeField]
        List<GameObject> _effect;
        int _effectIndex;

        class UpgradeCategory
        {
            public int maxRarity;
            public int min;
            public int max;
            public UpgradeCategory(int maxRarity, int min, int max)
            {
                this.maxRarity = maxRarity;
                this.min = min;
                this.max = max;
            }
        }

        class DoorUpgrade
        {
            public int first;
            public int second;
            public int third;
            public int rate;
            public DoorUpgrade(int first, int second, int third, int rate)
            {
                this.first = first;
                this.second = second;
                this.third = third;
                this.rate = rate;
            }
        }

        void Sound(string cue_name)
        {
            SoundPlayer soundPlayer = Singleton<SoundPlayer>.instance;
            soundPlayer.PlaySe("se_system", cue_name, 1f);
        }

        void Effect()
        {
            _effect[_effectIndex].gameObject.SetActive(true);
        }

        static Dictionary<UpgradeCategory, List<DoorUpgrade>> upgradeMaster = new Dictionary<UpgradeCategory, List<DoorUpgrade>>() {
			{new UpgradeCategory(3,  1, 10), new List<DoorUpgrade>(){new DoorUpgrade(1,1,1,300)}},
			{new UpgradeCategory(4,  1,  2), new List<DoorUpgrade>(){new DoorUpgrade(1,1,1,90), new DoorUpgrade(1,1,2,50), new DoorUpgrade(1,2,2,120), new DoorUpgrade(2,2,2,40)}},
			{new UpgradeCategory(4,  3,  4), new List<DoorUpgrade>(){new DoorUpgrade(1,1,1,90), new DoorUpgrade(1,1,2,10), new DoorUpgrade(1,2,2,140), new DoorUpgrade(2,2,2,60)}},
			{new UpgradeCategory(4,  5, 10), new List<DoorUpgrade>(){new DoorUpgrade(1,1,1,90), new DoorUpgrade(1,1,2,30), new DoorUpgrade(1,2,2,60), new DoorUpgrade(2,2,2,120)}},
			{new UpgradeCategory(5,  1,  1), new List<DoorUpgrade>(){new DoorUpgrade(1,1,1,33), new DoorUpgrade(1,1,2,35), new DoorUpgrade(1,2,2,50), new DoorUpgrade(1,2,3,70), new DoorUpgrade(1,3,3,10), new DoorUpgrade(2,2,2,50), new DoorUpgrade(2,2,3,45), new DoorUpgrade(2,3,3,5), new DoorUpgrade(3,3,3,2)}},
			{new UpgradeCategory(5,  2,  2), new List<DoorUpgrade>(){new DoorUpgrade(1,1,1,33), new DoorUpgrade(1,1,2,15), new DoorUpgrade(1,2,2,50), new DoorUpgrade(1,2,3,40), new DoorUpgrade(1,3,3,20), new DoorUpgrade(2,2,2,70), new DoorUpgrade(2,2,3,40), new DoorUpgrade(2,3,3,25), new DoorUpgrade(3,3,3,7)}},
			{new UpgradeCategory(5,  3, 10), new List<DoorUpgrade>(){new DoorUpgrade(1,1,1,33), new DoorUpgrade(1,1,2,10), new DoorUpgrade(1,2,2,35), new DoorUpgrade(1,2,3,20), new DoorUpgrade(1,3,3,24), new DoorUpgrade(2,2,2,90), new DoorUpgrade(2,2,3,24), new DoorUpgrade(2,3,3,24), new DoorUpgrade(3,3,3,40)}},
		};

        public IEnumerator Play(InteractionView tap, CharacterConvertProxy gacha_draw)
        {
            tap.tappedAction += Skip;
            this.gameObject.SetActive(true);
            this._animation = StartCoroutine(Animation(gacha_draw));
            while (this._anim.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f && this._animation != null)
            {
                yield return null;
            }
            tap.tappedAction -= Skip;

            this.gameObject.SetActive(false);
        }

        void Skip(InteractionView obj)
        {
            StopCoroutine(_animation);
            _animation = null;
        }
        IEnumerator Animation(CharacterConvertProxy gacha_draw)
        {
            int maxRarity = 0;
            foreach (InventoryProxy proxy in gacha_draw.rewardList)
            {
                if (proxy.type != InventoryProxy.InventoryType.UNIT) continue;
                maxRarity = Mathf.Max(maxRarity, proxy.GetRarity());
            }
            int maxRarityCount = 0;
            foreach (InventoryProxy proxy in gacha_draw.rewardList)
            {
                if (proxy.type != InventoryProxy.InventoryType.UNIT) continue;
                if (proxy.GetRarity() == maxRarity)
                {
                    maxRarityCount++;
                }
            }

            List<DoorUpgrade> upgradeList = null;
            foreach (UpgradeCategory key in upgradeMaster.Keys)
            {
                if (key.maxRarity != maxRarity) continue;

                if (key.min <= maxRarityCount && maxRarityCount <= key.max)
                {
                    upgradeList = upgradeMaster[key];
                    break;
                }
            }

            DoorUpgrade upgrade = null;
            int lottery = Random.Range(0, 300) + 1;
            for (int i = 0; i < upgradeList.Count; i++)
            {
                lottery -= upgradeList[i].rate;
                if (lottery <= 0)
                {
                    upgrade = upgradeList[i];
                    break;
                }
            }

            if (forceGold)
            {
				upgrade = new DoorUpgrade(1, 2, 2, 0);
            }
            else if (forceRainbow)
            {
				upgrade = new DoorUpgrade(1, 2, 3, 0);
            }

            _doorLeftList[0].sprite2D = _doorLeftSrcList[upgrade.first - 1];
            _doorLeftList[1].sprite2D = _doorLeftSrcList[upgrade.second - 1];
            _doorLeftList[2].sprite2D = _doorLeftSrcList[upgrade.third - 1];

            _doorRightList[0].sprite2D = _doorRightSrcList[upgrade.first - 1];
            _doorRightList[1].sprite2D = _doorRightSrcList[upgrade.second - 1];
            _doorRightList[2].sprite2D = _doorRightSrcList[upgrade.third - 1];

            if (upgrade.third == 2)
            {
                _light.sprite2D = _lightGoldSrc.sprite2D;
            }
            else if (upgrade.third == 3)
            {
                _light.sprite2D = _lightRainbowSrc.sprite2D;
            }

            this._effectIndex = upgrade.third - 1;
            this._anim.Play("ARC_corridor");
            yield return null;
        }
    }
}
