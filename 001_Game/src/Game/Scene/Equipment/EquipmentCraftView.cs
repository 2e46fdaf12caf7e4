/*
 * Shows one equipment recipe, matches its required equipment and items against the player's
 * inventory, and sends the craft request. Initialize fills the header and picks an owned piece or
 * item stack for each recipe slot through the Add/Find helpers. It then clones one icon per slot
 * into the grid and enables the submit button only when gold and every slot suffice. OnSubmit may
 * first show a warning dialog; Submit then posts the chosen equipment ids, and OnSuccess plays the
 * forge animation, shows the result and calls Initialize again to rebuild from the updated data.
 * The TaskExecutor created in Start and pumped in Update is shared with every icon view.
 */
namespace Game.Scene.Equipment
{
    using DG.Tweening;
    using Engine.Common;
    using Engine.Platforms.Unity;
    using Engine.Platforms.Unity.NGUI;
    using Engine.Platforms.Unity.NGUI.Dialog;
    using Game.Model.Proxy;
    using Game.Network;
    using Game.Scene.UI;
    using Master;
    using Master.Entity;
    using global::Network.Api;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class EquipmentCraftView : ContentsView
    {
        [SerializeField]
        private UISprite _bannerBackground;
        [SerializeField]
        private RarityIconView _rarityIconView;
        [SerializeField]
        private InteractionView _SubmitButton;
        [SerializeField]
        private UILabel _itemNameLabel;
        [SerializeField]
        private UILabel _itemDescriptionLabel;
        [SerializeField]
        private ParameterSummaryView _param;
        [SerializeField]
        private UILabel _rarityAlert;
        [SerializeField]
        private UILabel _levelAlert;

        /// <summary>
        /// Hidden template that is cloned once per material slot; the clones, not this object, are
        /// what appear in the grid.
        /// </summary>
        [SerializeField]
        private SourceInventoryView _source;
        [SerializeField]
        private UIGrid _grid;
        [SerializeField]
        private UILabel _priceLabel;

        /// <summary>
        /// Built icons in slot order, later used by Animation to launch one trail per icon.
        /// </summary>
        private List<SourceInventoryView> _icons;

        /// <summary>
        /// One entry per recipe slot with a nonzero id, equipment slots first and then item slots;
        /// it is rebuilt on each Initialize and read again by OnSubmit and Submit.
        /// </summary>
        private List<SourceInventory> _sourceList;

        /// <summary>
        /// Created in Start and run every frame by Update; icon views receive it so their queued
        /// work is executed.
        /// </summary>
        private TaskExecutor _te;

        private EquipmentRecipe _recipe;

        private void Start()
        {
            _SubmitButton.tappedAction += this.OnSubmit;

            _te = new TaskExecutor();
        }

        /// <summary>
        /// Rebuilds the whole view for the given recipe, so it can be called again after a craft to
        /// reflect the new inventory.
        /// </summary>
        public void Initialize(EquipmentRecipe recipe)
        {
            _recipe = recipe;
            var equipment = recipe.ResultEquipment;

            // ヘッダ情報
            _rarityIconView.UpdateRarity(equipment.rarity);
            _itemNameLabel.text = equipment.name;
            _itemDescriptionLabel.text = equipment.flavor;

            // Each category swaps the last two characters of the current sprite name for its own
            // suffix, so a name ending in "02" ends in "01" for a weapon; any other category keeps
            // the current sprite.
            if (equipment.category == EquipmentCategory.WEAPON){
                // カテゴリがで画像を変更
                _bannerBackground.spriteName = _bannerBackground.spriteName.Substring(0, _bannerBackground.spriteName.Length - 2) + "01";
            }
            else if (equipment.category == EquipmentCategory.PROTECTOR){
                // カテゴリがで画像を変更
                _bannerBackground.spriteName = _bannerBackground.spriteName.Substring(0, _bannerBackground.spriteName.Length - 2) + "02";
            }
            else if (equipment.category == EquipmentCategory.ACCESSORY){
                // カテゴリがで画像を変更
                _bannerBackground.spriteName = _bannerBackground.spriteName.Substring(0, _bannerBackground.spriteName.Length - 2) + "03";
            }

            // 材料情報
            foreach (var child in _grid.GetChildList())
            {
                // Destroy only takes effect at the end of the frame, so the child is detached
                // first to keep it out of the grid's child list and out of the later Reposition.
                child.parent = null;
                GameObject.Destroy(child.gameObject);
            }


            // Formats with group separators and no decimals, so a cost of 12345 shows as "12,345"
            // under a culture that uses commas.
            _priceLabel.text = recipe.cost_sc.ToString("N0");

            // パラメータ

            _param.SetCurrent(EquipmentProxy.CreateByEquipment(equipment.id, 1));


            // Alerts start hidden and are switched on only by the Add helpers below when a chosen
            // material passes a threshold.
            _source.gameObject.SetActive(false);

            _rarityAlert.enabled = false;
            _levelAlert.enabled = false;

            // 素材を作る
            _sourceList = new List<SourceInventory>();
            // Copies are taken so the Add helpers can remove chosen pieces without touching the
            // user data itself.
            var userEq = new List<UserEquipment>(UserDataProxy.instance.userEquipment);
            var userItem = new List<UserItem>(UserDataProxy.instance.userItems);

            // All three equipment slots share one list. The piece picked for one slot is not
            // offered to a later slot.
            AddSourceEquipment(userEq, recipe.equipment_1_id);
            AddSourceEquipment(userEq, recipe.equipment_2_id);
            AddSourceEquipment(userEq, recipe.equipment_3_id);
            AddSourceItem(userItem, recipe.item_1_id, recipe.item_1_value);
            AddSourceItem(userItem, recipe.item_2_id, recipe.item_2_value);
            AddSourceItem(userItem, recipe.item_3_id, recipe.item_3_value);
            AddSourceItem(userItem, recipe.item_4_id, recipe.item_4_value);

            // Hides the template again so that clones made from it start inactive until each one
            // is set up.
            _source.gameObject.SetActive(false);

            bool valid = true;
            // Gold below the recipe cost disables the button, whatever the materials.
            if (UserDataProxy.instance.user.gold < recipe.cost_sc){
                valid = false;
            }

            // 素材アイコンを並べる
            _icons = new List<SourceInventoryView>();
            for (int i = 0; i < _sourceList.Count; i++)
            {
                // CreateIcon also sets the entry's valid flag, so it has to run before valid is
                // read further down in this loop.
                var obj = _sourceList[i].CreateIcon(_te);
                var ip = _sourceList[i].CreateInventoryProxy();
                // A slot with no icon is skipped entirely: no clone, no tap handler, and its valid
                // flag is not combined into the result.
                if (obj == null)
                {
                    continue;
                }
                var icon = GameObject.Instantiate(_source);
                icon.Initialize(i + 1, _sourceList[i].requireCount, _sourceList[i].stockCount, obj);
                icon.gameObject.SetActive(true);
                {
                    icon.transform.ResetTo(_grid);
                    // ip is declared inside the loop, so each handler opens the detail dialog for
                    // its own slot's material.
                    obj.tappedAction += (obj_) => {
                        MaterialDetailDialogView mdd = MaterialDetailDialogView.Create();
                        mdd.Initialize(ip);
                        DialogStack.instance.PushInstance(mdd,
                        (DialogResult res) =>
                        {
                            DialogStack.instance.Pop();
                        });
                    };
                }
                // The button stays enabled only if gold suffices and every shown slot reports
                // valid.
                valid &= _sourceList[i].valid;
                _icons.Add(icon);
            }

            _grid.Reposition();

            if (valid)
            {
                _SubmitButton.GetComponent<ButtonTweener>().Enable();
            }
            else
            {
                _SubmitButton.GetComponent<ButtonTweener>().Disable();
            }
        }

        /// <summary>
        /// An id of 0 or below means the slot is unused and adds nothing; otherwise one entry is
        /// always added, with user equipment id 0 when no usable piece exists.
        /// </summary>
        private void AddSourceEquipment(List<UserEquipment> src, int equipment_id)
        {
            if (0 < equipment_id)
            {
                var lst = this.FindSourceEquipment(src, equipment_id);
                // Candidates are ordered by exp through the Sort extension, and the first one
                // after sorting is taken for the slot.
                lst = lst.Sort(true, 
                obj => obj.exp);

                if (0 < lst.Count)
                {
                    this._sourceList.Add(new SourceEquipment(lst[0].user_equipment_id, equipment_id));

                    // The alerts reflect the piece that was picked, not every candidate; one alert
                    // stays on once any slot turns it on.
                    if ((Constants.equipmentConsumeLevelAlertThreashold < lst[0].level)){
                        _levelAlert.enabled = true;
                    }
                    if ((Constants.equipmentConsumeRarityAlertThreashold < lst[0].Equipment.rarity)){
                        _rarityAlert.enabled = true;
                    }

                    // 他の素材一覧から削除
                    src.Remove(lst[0]);
                }
                else
                {
                    // なかったら無し
                    this._sourceList.Add(new SourceEquipment(0, equipment_id));
                }
            }
        }

        /// <summary>
        /// Returns the unlocked, unassigned pieces with a matching id. src is left as it is.
        /// </summary>
        private List<UserEquipment> FindSourceEquipment(List<UserEquipment> src, int equipment_id)
        {
            List<UserEquipment> ret = new List<UserEquipment>();

            for (int i = 0; i < src.Count; i++)
            {
                // 装備状態は除外
                if (src[i].locked)
                {
                    continue;
                }
                // A positive user_unit_id means the piece is assigned to a unit, so it cannot be
                // consumed.
                if (0 < src[i].user_unit_id)
                {
                    continue;
                }

                // 一致しているのはリストに加える
                if (src[i].equipment_id == equipment_id)
                {
                    ret.Add(src[i]);
                }
            }

            return ret;
        }

        /// <summary>
        /// Skips the slot when either the id or the required count is 0 or below; when the item is
        /// not owned, the entry is added with a stock of 0.
        /// </summary>
        private void AddSourceItem(List<UserItem> src, int item_id, int count)
        {
            if (0 < item_id && 0 < count)
            {
                var item = this.FindSourceItem(src, item_id);
                if (item != null)
                {
                    _sourceList.Add(new SourceItem(item.num, item_id, count));

                    // Only equipment materials carry a rarity in param_1; the alert depends on the
                    // item type, not on whether enough are owned.
                    if (item.Item.type == ItemType.EQUIPMENT_MATERIAL && Constants.equipmentConsumeRarityAlertThreashold < item.Item.param_1){
                        _rarityAlert.enabled = true;
                    }
                }
                else
                {
                    _sourceList.Add(new SourceItem(0, item_id, count));
                }
            }
        }

        private UserItem FindSourceItem(List<UserItem> src, int item_id)
        {
            // Returns the first stack with the id, or null when none is owned.
            var ret = src.Find(obj => obj.item_id == item_id);
            return ret;
        }

        private void Update()
        {
            if (_te != null)
            {
                _te.Execute();
            }
        }

        /// <summary>
        /// Recomputes both alerts from the slot entries' properties rather than reading the labels,
        /// and asks for confirmation only when at least one threshold is exceeded.
        /// </summary>
        private void OnSubmit(InteractionView obj)
        {
            // アラートチェック
            var rarityOK = false;
            var levelOK = false;

            foreach(var inventory in _sourceList)
			{
                if (Constants.equipmentConsumeLevelAlertThreashold < inventory.level){
                levelOK = true;
            }
                if (Constants.equipmentConsumeRarityAlertThreashold < inventory.rarity){
                rarityOK = true;
            }
        }


            // アラート表示
            if (rarityOK || levelOK){
                var alert = EquipmentDisposalDialogView.CreateCraft();
                alert.SetParam(rarityOK, levelOK);
                DialogStack.instance.PushInstance(alert, (DialogResult result) =>{
                    DialogStack.instance.Pop();

                    // Only a yes answer starts the request; any other answer just closes the
                    // dialog.
                    if (((ConfirmDialogResult)result).isYes)
                    {
                        StartCoroutine(Submit());
                    }
                });
            }
            else{
                StartCoroutine(Submit());
            }
        }

        private IEnumerator Submit()
        {
            var eq_ids = new List<long>();
            // Only equipment slots send their chosen user equipment ids; item slots are identified
            // by the recipe id on the server side of the request.
            foreach (var src in _sourceList)
            {
                if (src is SourceEquipment)
                {
                    eq_ids.Add((src as SourceEquipment).userEquipmentId);
                }
            }
            var request = new EquipmentCreateRequest(_recipe.id, eq_ids.ToArray());

            yield return StartCoroutine(RequestProcessor.instance.Request(request, () =>{
                // A non-empty overflow reward list is passed as true, which later tells the result
                // dialog that items went elsewhere.
                StartCoroutine(this.OnSuccess(request.GetResponse().equipment_id, 0 < request.GetResponse().overflow_reward_items.Length));
            }));
        }

        private IEnumerator OnSuccess(int id, bool is_presentbox)
        {
            // UI input is off during the forge animation so nothing can be tapped until it
            // finishes.
            UICameraSet.EnableUI(false);
            // エフェクト（火花）表示
            yield return this.Animation();
            UICameraSet.EnableUI(true);

            //  結果
            var res = EquipmentCraftResultDialogView.Create();
            // A placeholder level-1 record for the crafted equipment id, built only for display in
            // the result dialog.
            var ue = new UserEquipment(0, id, false, 0, 1, 0 , false, 0);
            res.SetParam(ue, _te, !is_presentbox);

            DialogStack.instance.PushInstance(res, (DialogResult obj) =>
            {
                DialogStack.instance.Pop();
                // 再表示
                this.Initialize(_recipe);
            });
        }

        /// <summary>
        /// Total wait is 0.1 s per icon plus 1.3 s; with 7 icons that is 0.7 + 0.3 + 1 = 2 s, and
        /// the forge object is removed 2 s after that.
        /// </summary>
        private IEnumerator Animation()
        {
            var forge = GameObject.Instantiate(Resources.Load<GameObject>("ui_eff_forge"));
            forge.transform.ResetTo(this);

            // The world origin sets the base position, then the forge is raised 250 local units
            // from there.
            forge.transform.position = Vector3.zero;
            forge.transform.localPosition += new Vector3(0, 250f, 0);

            // 火花をとばす
            for (int i = 0; i < _icons.Count; i++)
            {
                StartCoroutine(this.Shot(_icons[i], forge.transform));

                yield return new WaitForSeconds(0.1f);
            }

            yield return new WaitForSeconds(0.3f);

            forge.GetComponentInChildren<Animator>().Play("forge");

            yield return new WaitForSeconds(1f);

            GameObject.Destroy(forge, 2f);

        }

        /// <summary>
        /// Marks the icon consumed, then flies a trail from just above the icon to the anvil along
        /// a cubic Bezier over 0.5 s.
        /// </summary>
        private IEnumerator Shot(SourceInventoryView icon, Transform anvil)
        {

            icon.Consume();

            var trail = Resources.Load("ui_eff_trail") as GameObject;
            var trail_instance = GameObject.Instantiate(trail, icon.transform.position, Quaternion.identity);

            // Reparented to the view and rescaled to 1 so its local offset and size follow this
            // UI's coordinates.
            trail_instance.transform.parent = this.transform;
            trail_instance.transform.localScale = Vector3.one;
            trail_instance.transform.localPosition += new Vector3(0, 100f, 0);

            var out_rad = UnityEngine.Random.Range(0, Mathf.PI * 2); // 外向き
            var in_rad = UnityEngine.Random.Range(0, Mathf.PI * 2); // 内向き

            var v0 = trail_instance.transform.position;
            var v3 = anvil.position;
            // The control points sit 0.75 world units from each end in random directions, so every
            // trail bends differently.
            var v1 = v0 + new Vector3(Mathf.Cos(out_rad), Mathf.Sin(out_rad), 0) * 0.75f;
            var v2 = v3 + new Vector3(Mathf.Cos(in_rad), Mathf.Sin(in_rad), 0) * 0.75f;

            var bez = new Bezier(v0, v1, v2, v3);

            DOTween.To(pNewValue =>{
                trail_instance.transform.position = bez.GetPointAtTime(pNewValue);
            }, 0, 1, 0.5f).SetEase(Ease.Linear);

            yield return new WaitForSeconds(0.5f);

            // The trail stays at the anvil for another 0.5 s before it is removed, about 1 s after
            // launch.
            GameObject.Destroy(trail_instance, 0.5f);
        }

        /// <summary>
        /// Common view of one recipe slot, so equipment and item slots can be listed, drawn and
        /// checked together.
        /// </summary>
        interface SourceInventory
        {
            InteractionView CreateIcon(TaskExecutor te);
            InventoryProxy CreateInventoryProxy();
            int requireCount { get; }
            int stockCount { get; }
            int rarity { get; }
            int level { get; }
            bool valid { get; }
        }

        /// <summary>
        /// One equipment slot that always needs exactly one piece; userEquipmentId is 0 when no
        /// usable piece was found.
        /// </summary>
        class SourceEquipment : SourceInventory
        {
            public long userEquipmentId;
            public int requireEquipmentId;
            private int _stockCount;
            private bool _valid;

            public SourceEquipment(long userEquipmentId, int requireEquipmentId)
            {
                this.userEquipmentId = userEquipmentId;
                this.requireEquipmentId = requireEquipmentId;

                // 数を検索
                var eqs = UserDataProxy.instance.userEquipment;
                // Counts every owned piece with the id, including locked or assigned ones, so the
                // shown stock can exceed what is usable.
                foreach (var eq in eqs)
                {
                    if (eq.equipment_id == requireEquipmentId)
                    {
                        _stockCount++;
                    }
                }
            }

            public InteractionView CreateIcon(TaskExecutor te)
            {
                // 無かったら空のアイコンを作る
                if (0 < userEquipmentId)
                {
                    var ue = UserDataProxy.instance.GetUserEquipment(userEquipmentId);
                    var userEquipmentIconView = UserEquipmentIconView.CreateLarge();
                    userEquipmentIconView.Initialize(ue, te);

                    _valid = true;
                    return userEquipmentIconView;
                }
                else
                {
                    var ue = new UserEquipment(0, requireEquipmentId, false, 0, 1, 0, false, 0);

                    var userEquipmentIconView = UserEquipmentIconView.CreateLarge();
                    userEquipmentIconView.Initialize(ue, te);
                    userEquipmentIconView.Disable();

                    return userEquipmentIconView;
                }
            }

            public InventoryProxy CreateInventoryProxy()
            {
                var invp = new InventoryProxy(Master.Equipments.GetById(requireEquipmentId), requireCount);
                return invp;
            }

            public int requireCount
            {
                get { return 1;  }
            }

            public int stockCount
            {
                get { return _stockCount; }
            }

            public int rarity
            {
                get { return Master.Equipments.GetById(requireEquipmentId).rarity; }
            }

            public int level
            {
                get {
                    var ue = UserDataProxy.instance.GetUserEquipment(userEquipmentId);
                    return ue.level;
                }
            }

            public bool valid
            {
                get { return _valid;  }
            }
        }

        /// <summary>
        /// One item slot; StockCount is the owned amount captured when the slot was built, or 0 if
        /// none was owned.
        /// </summary>
        class SourceItem : SourceInventory
        {
            public int StockCount;
            public int requireItemId;
            public int RequireCount;

            private bool _valid;

            public SourceItem(int StockCount, int requireItemId, int requireCount){
                this.StockCount = StockCount;
                this.requireItemId = requireItemId;
                this.RequireCount = requireCount;
            }

            public InteractionView CreateIcon(TaskExecutor te)
            {
                // 無かったら空のアイコンを作る
                UserItemProxy userItemProxy = UserDataProxy.instance.GetUserItemProxy(requireItemId);
                if (userItemProxy == null)
                {
                    var userItem = new UserItem(requireItemId, 0);
                    var itemIconView = CountUserItemIconView.CreateLarge(userItem, RequireCount, te);
                    itemIconView.Disable();
                    return itemIconView;
                }
                else
                {
                    var itemIconView = CountUserItemIconView.CreateLarge(userItemProxy.userItem, RequireCount, te);

                    // The slot becomes valid only when the owned amount covers the required count;
                    // with 3 owned and 5 required the icon is disabled.
                    if (userItemProxy.userItem.num < this.requireCount)
                    {
                        itemIconView.Disable();
                    }
                    else
                    {
                        _valid = true;
                    }

                    return itemIconView;
                }
            }

            public InventoryProxy CreateInventoryProxy()
            {
                var invp = new InventoryProxy(Master.Items.GetById(requireItemId), requireCount);
                return invp;
            }

            public int requireCount{
                get { return this.RequireCount; }
            }

            public int stockCount
            {
                get { return this.StockCount; }
            }

            /// <summary>
            /// Equipment materials report param_1 as rarity; every other item type counts as rarity
            /// 1, which keeps it below the alert unless the threshold is under 1.
            /// </summary>
            public int rarity
            {
                get {
                    var item = Master.Items.GetById(requireItemId);
                    if(item.type == ItemType.EQUIPMENT_MATERIAL){
                        return item.param_1;
                    }
                    return 1;
                }
            }

            public int level
            {
                get{
                    return 1;
                }
            }

            public bool valid
            {
                get { return _valid;  }
            }
        }
    }
}
