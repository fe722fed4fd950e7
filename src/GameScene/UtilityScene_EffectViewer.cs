/*
 * Debug scene that lists battle effects as buttons and plays the one that is tapped. OnInit first
 * runs the base battle setup. It then loads one button layout per row of EffectName into the
 * Scroll object, labels each button from column 0 and stores the row index in the button's no, and
 * finally queues a DebugMode request. OnEvent reads that index back and plays the effect ID from
 * column 1 at the fixed point 320, 480.
 */
using UnityEngine;
using WelteNix;
using BattleSystem;

using User.SQLiteModule.MstDB;

namespace GameScene
{
	/// <summary>
	/// EffectViewerシーンクラス
	/// </summary>
	class UtilityScene_EffectViewer:SceneBattle
	{
		/// <summary>
		/// Each row pairs a label in column 0, cast to string in OnInit, with an EffectID in column
		/// 1, cast back in OnEvent. The row order sets both the button index and its vertical
		/// position.
		/// </summary>
		public object[,] EffectName = {
			{"ハート出現エフェクト",				BattleSystem.EffectID.Effect_00}
			,{"光出現エフェクト【青】",				BattleSystem.EffectID.Effect_01}
			,{"光出現エフェクト【オレンジ】",		BattleSystem.EffectID.Effect_02}
			,{"光出現エフェクト【緑】",				BattleSystem.EffectID.Effect_03}
			,{"光出現エフェクト【紫】",				BattleSystem.EffectID.Effect_04}
			,{"光出現エフェクト【白】",				BattleSystem.EffectID.Effect_05}
			,{"白フラッシュエフェクト(HP)",			BattleSystem.EffectID.Effect_06}
			,{"白フラッシュエフェクト(カード)",		BattleSystem.EffectID.Effect_07}
			,{"揺らしエフェクト",					BattleSystem.EffectID.Effect_08_A}
			,{"デッキカードに加算処理",				BattleSystem.EffectID.Effect_09}
			,{"攻撃エフェクト",						BattleSystem.EffectID.Effect_10}
			,{"消滅エフェクト【青】",		BattleSystem.EffectID.Effect_11}
			,{"コンボ数値",							BattleSystem.EffectID.Effect_12}
		};


		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="name">シーン名</param>
		/// <param name="groupID">グループID</param>
		public UtilityScene_EffectViewer(string name, int groupID)
			:base(name, groupID)
		{
		}
		
		/// <summary>
		/// 初期化
		/// </summary>
		public override void OnInit()
		{
			base.OnInit();
			
			var xmlLayout = new GmXMLLayout();	// XMLレイアウトクラス
			GmObjLayoutScroll pLytScroll	= layout.FindObject("Scroll") as GmObjLayoutScroll;

			for(int i=0; i<EffectName.GetLength(0); i++){

				// If a load returns null, that row is skipped, but scrollMaxY below still counts
				// every row.
				GmObjLayout obj = xmlLayout.LoadFile("Layout/Utility/LayoutViewerButton", this, 0) as GmObjLayout;

				if (null != obj)
				{
					GmObjButton button = obj.FindObject("Button") as GmObjButton;	// 詳細ボタン
					GmObjText title    = obj.FindObject("Title") as GmObjText;		// タイトル

					title.SetText((string)this.EffectName[i,0]);

					button.no = i;

					pLytScroll.AddObject(obj);								/// レイアウトをスクロールに追加
					// Rows are 110 units apart, so row 3 sits at posY 330. scrollMaxY uses the
					// same step, so 13 rows give 1430.
					obj.posY = (i)*110;
					obj.posX = 20;
				}
			}

			{
				layout.posY = 50;								/// Y座標を設定
				pLytScroll.scrollMaxY = 110 * EffectName.GetLength(0);
			}
			{
				// デバックモードへ行く
				BattleSystem.RequestParam param = BattleSystem.RequestParam.pop();
				param.reqid = ReqID.DebugMode;
				param.enqueueRequest();
			}
		}
		
		/// <summary>
		/// ボタン押下イベント
		/// </summary>
		public void OnEvent(GmObjButton touchObj)
		{
			int no = touchObj.no;
			// Only the upper bound is checked, so no must come from the row index set in OnInit.
			if(this.EffectName.GetLength(0) > no)
			{
				BattleSystem.EffectID id = (BattleSystem.EffectID)EffectName[no,1];
				// コンボエフェクト表示
				if( id == BattleSystem.EffectID.Effect_12 )
				{
					BattleSystem.BattleEffectTask.Block_pushChain(320.0f, 480.0f, 10);// コンボ登録
				}
				else
				{
					BattleSystem.BattleEffectTask.entryEffect(id,320.0f, 480.0f);
				}
			}
		}
		
	}

}
