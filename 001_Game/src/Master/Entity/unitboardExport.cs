/*
 * Declares the awakening board master tables as MessagePack-packed classes: the opening
 * requirements for a cell attribute and the board cells with their opening costs and functions.
 */
using System;
using UnityEngine;
using MsgPack;
using MsgPack.Serialization;
using Network.Util;

namespace Master.Entity
{
	[System.Serializable]
	public class AwakingBoardRequire
	{
		[MessagePackMember(0)] public int id; //ID
		/// <summary>
		/// Requirements are stored as plain ints and no resolved objects are kept for them.
		/// </summary>
		[MessagePackMember(1)] public int elements_id; //マス目属性ID
		[MessagePackMember(2)] public int require_elements_id; //開放に必要な属性
		[MessagePackMember(3)] public int require_rarity; //開放に必要なレアリティ
		[MessagePackMember(4)] public int require_awaked_count; //開放に必要な覚醒済みマス目数

		static AwakingBoardRequire()
		{
			MsgPackManager.PrepareType<AwakingBoardRequire>();
		}

	}

	[System.Serializable]
	public class AwakingBoard
	{
		[MessagePackMember(0)] public int id; //ID
		[MessagePackMember(1)] public int awaking_board_id; //覚醒盤ID
		[MessagePackMember(2)] public int elements_id; //マス目属性ID
		/// <summary>
		/// Each cost pairs an item id with an amount; OpenResource and OpenSubstitutionResource are
		/// the resolved items and stay null until assigned.
		/// </summary>
		[MessagePackMember(3)] public int open_resource_id; //開放に必要な覚醒素材のアイテムid
		[MessagePackMember(4)] public int open_resource_value; //開放に必要な覚醒素材のアイテムの必要数
		[MessagePackMember(5)] public int open_substitution_resource_id; //開放に必要な代替素材のアイテムid
		[MessagePackMember(6)] public int open_substitution_resource_value; //開放に必要な代替素材のアイテムの必要数
		[MessagePackMember(7)] public int open_sc; //開放に必要なゲーム内通貨の量
		[MessagePackMember(8)] public int open_level_conditions; //開放に必要なレベル
		/// <summary>
		/// Typed as AwakingBoardFunctionType rather than int; function_param_1 and function_param_2
		/// sit next to it.
		/// </summary>
		[MessagePackMember(9)] public AwakingBoardFunctionType function_type; //機能種別ID
		[MessagePackMember(10)] public int function_param_1; //スキルパラメータ1
		[MessagePackMember(11)] public int function_param_2; //スキルパラメータ2
		[NonSerialized] public Item OpenResource;
		[NonSerialized] public Item OpenSubstitutionResource;

		static AwakingBoard()
		{
			MsgPackManager.PrepareType<AwakingBoard>();
		}

	}

}
