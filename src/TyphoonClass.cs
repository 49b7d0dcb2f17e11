/*
 * Typhoon magic that lifts ground units of its own side from a three-column area and carries them
 * upward. InitAttack fixes duration, lift height and speed; each Process call advances the frame,
 * spawns the effect once on the ground below the cast point, picks up eligible units and raises
 * them through UpDateFlyChara. When the duration ends the effect is destroyed and any units still
 * held are set to fall, while a zoomed-in camera is widened.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TyphoonClass : MagicBaseClass
{
	private MapManager m_pMapManager;
	private EffectBaseClass m_pEffectBaseClass;
	private CharacterManager m_pCharacterManager;

	private int m_iFrame;
	private int m_iEndFrame;
	private int m_iHeight;
	private int m_iHeightMax;
	private bool m_bEffect;
	private float m_fSpeed;

	private FacilityBlockPos m_pBlockPos;
	private List<CharaBaseClass> m_pFleCharaList;
	private bool m_bCameraInit;
	private int m_iCameraSize = 30;

	// Use this for initialization
	public override void InitAttack(MonoBehaviour obj)
	{
		m_pMapManager = MapManager.Instance;

		MagicManager mm = MagicManager.Instance;
		m_pCharacterManager = CharacterManager.Instance;

		// 台風のマジック情報
		MagicType mtype = MagicType.Typhoon;
		int level = mm.GetMagicLevel(mtype);

		MagicTypeInfo  mti = mm.GetMagicTypeInfo(mtype);
		MagicTypeLevelInfo mtli = mti.GetMagicTypeLevelInfo(level);


		m_pFleCharaList = new List<CharaBaseClass>();

		// フレーム数
		int FPS = 30;
		// エフェクトが続くフレーム数
		m_iEndFrame = mtli.GetPower() * FPS;
		// 浮かび上がる高さ
		m_iHeightMax = 2;
		m_iHeight = m_sBlockPos.y + m_iHeightMax;
		// With a lift of 2 blocks the rise speed is 3 + 0.8 = 3.8 world units per frame.
		m_fSpeed = 3f + (0.4f * m_iHeightMax);

		// A camera closer than size 30 is widened by 2 per frame in Process until it reaches 30.
		if(Camera.main.orthographicSize  < m_iCameraSize)
		{
			m_bCameraInit = true;
		}

	}
	/** 動作 */
	public override void Process()
	{
		// フレームの加算
		m_iFrame++;

		// エフェクトの生成
		UpdateEffect();

		// 現在フィールドの敵を取得
		int count = m_pCharacterManager.GetCharaCount(CharacterType.CHR_NONE);

		for(int i = 0; i < count; ++i)
		{
			CharaBaseClass chara = m_pCharacterManager.GetChara(CharacterType.CHR_NONE, i);
			FacilityBlockPos blockPos = chara.GetBlockPos();
			// Starts at the unit's column and the lift height; CheckBlock replaces it for ground
			// units before it is used.
			FacilityBlockPos fallBlock = new FacilityBlockPos(chara.GetBlockPos().x, m_iHeight);
			if(chara.IsDead())
			{
				continue;
			}
			// パーティの違いによる処理の無視
			if(m_eCharaMode != chara.GetCharacterMode())
			{
				continue;
			}
			// 影響範囲以内かどうか
			if(!CheckPos(blockPos, chara.GetPosition()))
			{
				continue;
			}

			// 飛行していないかどうか
			if(!chara.IsFlying())
			{
				// 着地するブロックを検索
				CheckBlock(blockPos, out fallBlock);
				// 攻撃対象の向きを設定
				float aimVecX = 1f;
				// The result is -1 when the unit walks right and lands in its own or a left
				// column, or walks left and lands to the right; otherwise 1.
				if(fallBlock.x <= blockPos.x)
				{
					if(chara.GetWalkVector().x > 0f)
					{
						aimVecX *= -1f;
					}
				}
				else if(chara.GetWalkVector().x < 0f)
				{
					aimVecX *= -1f;
				}
				chara.SetWalkVector(aimVecX);

				// 飛ばされ初速
				chara.SetFlyingDamage(0, false);
				chara.InitCharaFly(-m_fSpeed, fallBlock, 0.18f, true);
				m_pFleCharaList.Add(chara);
			}
		}

		UpDateFlyChara();

		// エフェクト終了
		if(m_iEndFrame <= m_iFrame)
		{
			m_bAllEnd = true;
			m_pEffectBaseClass.SetForceDestroy(true);

			// 飛ばしているキャラが存在した場合リセット
			if(0 < m_pFleCharaList.Count)
			{
				// Units still rising are set to fall and get a block position recomputed from
				// their world position, replacing the typhoon column UpDateFlyChara gave them.
				for (int i = 0; i < m_pFleCharaList.Count; ++i)
				{
					CharaBaseClass chara = m_pFleCharaList[i];

					chara.SetThinkState(CharaThinkState.Fall);
					chara.inuOnAiRenewal();

					chara.AllStop(false);

					FacilityBlockPos cbp;
					m_pMapManager.GetWorldPos2BlockPoint(chara.GetPosition(), false, new Vector3(0f, 0f, 0f), out cbp);
					chara.SetBlockPos(cbp);
				}
			}

		}

		if (m_bCameraInit)
		{
			Camera.main.orthographicSize+=2;
			if(Camera.main.orthographicSize >= m_iCameraSize)
			{
				Camera.main.orthographicSize = m_iCameraSize;
				m_bCameraInit = false;
			}
		}

		_Update();
	}

	/** エフェクトの更新 */
	public void UpdateEffect()
	{
		if(!m_bEffect)
		{
			// 自然発生
			Vector3 pos;
			FacilityBlockPos bpos;
			
			MapManager.Instance.GetWorldPos2BlockPoint(GetPosition(), false, new Vector3(0f, 0f, 0f), out bpos);
			
			// Walks down from the row below the caster to the first non-empty block, stopping at
			// row 0: a caster in row 5 over empty rows 4 and 3 ends on row 2.
			bpos.y -= 1;
			while(true)
			{
				if(FacilityType.None != m_pMapManager.GetBlockPosToBlockType(bpos.x ,bpos.y))
				{
					break;
				}
				bpos.y -= 1;
				if(bpos.y < 0)
				{
					bpos.y = 0;
					break;
				}
			}
			
			pos = MapManager.Instance.GetBlockPoint2WorldPos(bpos);
			pos.x = GetPosition().x;
			SetPosition(pos);
			// エフェクトの生成位置をブロック座標に直す
			SetBlockPos(bpos);
			
			// エフェクトの作成
			m_bEffect = true;
			m_pEffectBaseClass = EffectManager.Instance.CreateEffect(EffectType.MagicTyphoon, pos, false, false, string.Empty);
		}
	}

	/** エフェクト座標設定 */
	public override void SetEffectPosition(Vector3 pos)
	{
		if(null != m_pEffectBaseClass)
		{
			m_pEffectBaseClass.SetPosition(pos);
		}
	}

	/** 浮かせたユニットの座標位置更新 */
	public void UpDateFlyChara()
	{
		if (0 >= m_pFleCharaList.Count)
		{
			return;
		}

		Vector3 TopPos;
		Vector3 CharaPos;
		CharaBaseClass Chara;
		FacilityBlockPos bpos = new FacilityBlockPos(m_sBlockPos.x, m_iHeight);

		// フィールドの限界以上にだけは浮かばないようにする
		TopPos = m_pMapManager.GetBlockPoint2WorldPos(bpos);
		TopPos.y += 4.0f;

		for (int i = 0; i < m_pFleCharaList.Count; ++i)
		{
			Chara = m_pFleCharaList[i];
			CharaPos = Chara.GetPosition();

			// フィールドの限界点より上だったら抜いて、飛ぶのをやめさせる
			if(TopPos.y <= CharaPos.y)
			{
				CharaPos.y = TopPos.y + Chara.GetOffsetY();
				Chara.AllStop(false);
				Chara.SetThinkState(CharaThinkState.Fall);
				Chara.inuOnAiRenewal();
				m_pFleCharaList.RemoveAt(i);
			}
			else
			{
				// 上昇させる
				CharaPos.y += m_fSpeed;
			}
			Chara.SetPosition(CharaPos);
			// 生成位置を現在座標に反映
			Chara.SetBlockPos(bpos);
		}
	}

	/** 影響内かどうか */
	public bool CheckPos(FacilityBlockPos vBlockPos, Vector3 vPos)
	{
		// 自身の効果範囲かどうかの判定
		// 左
		int left_x = m_sBlockPos.x - 1;
		// Matches the typhoon's row only, in columns x-1 to x+1: a typhoon at (10, 3) covers (9,
		// 3), (10, 3) and (11, 3).
		for(int i = 0; i < 3; ++i)
		{
			int x = left_x + i;
			FacilityBlockPos worldBlockPos = new FacilityBlockPos(x, m_sBlockPos.y);
			if(worldBlockPos == vBlockPos)
			{
				return true;
			}
		}
		return false;
	}

	public void CheckBlock(FacilityBlockPos blockPos, out FacilityBlockPos fallBlock)
	{
		// ブロック数の取得
		int width = m_pMapManager.GetWorldBlockWidthNum();
		// ブロックテーブルの取得
		int[,] table = m_pMapManager.GetBlockTable();

		// This default is the unit's own block. It is kept only when the upward search finds no block.
		fallBlock = new FacilityBlockPos(blockPos.x, blockPos.y);

		// 境界線を超えるかどうかの判定

		// 左右判定に使用する値（初期値：場所修正なし）
		int directionValue = 0;
		// 画面中央より右
		if(width / 2 <= blockPos.x)
		{
			// 左判定
			directionValue = -1;
		}
		// 画面中央より左
		else
		{
			// 右判定
			directionValue = 1;
		}

		// 左右判定に使用する値で境界線を超えるかどうか
		if(blockPos.x + directionValue < 0 || m_pMapManager.GetWorldBlockWidthNum() <= blockPos.x + directionValue)
		{
			// The side column points toward the map centre: with a width of 20, column 10 looks at
			// 9 and column 9 at 10; if that column is off the map the unit's own column is used.
			directionValue = 0;
		}

		// 上に向かってブロックを検索
		for(int h = m_iHeight; 0 <= h; --h)
		{
			// マップの高さを超えていた場合は判定を飛ばす
			if(m_pMapManager.GetWorldBlockHeightNum() <= h)
			{
				continue;
			}
			// Rows are tried from the lift height down to 0, skipping rows at or beyond the map
			// height; the first non-zero cell, indexed by row then column, becomes the landing
			// block.
			if(table[h, blockPos.x + directionValue] != 0)
			{
				fallBlock.x = blockPos.x + directionValue;
				fallBlock.y = h;
				return;
			}
		}
	}

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
