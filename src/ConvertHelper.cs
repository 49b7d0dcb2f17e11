/*
 * Editor-side converters that read comma-separated character tables from Resources/data text
 * assets and write them as JSON arrays under the project's Assets/Resources/data folder. Each
 * context-menu method takes the same path: load the asset, split it into lines on CRLF, split each
 * line on commas into positional columns, build one dictionary per line, and serialise the whole
 * list with MiniJSON in a single write at the end. Japanese labels are turned into enum names by
 * if-chains, with _SetCharaAiParam shared by the AI columns, and numbers are parsed and stored
 * back as strings. The methods share no state and can run in any order.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// テキストデータをJsonに変換するヘルパー
/// </summary>
public class ConvertHelper : MonoBehaviour {

	/// <summary>
	/// Maps one AI-target label cell to a CharaAiParam by exact string comparison. The explicit
	/// none label and any text that matches no branch, including an empty cell or one with stray
	/// spaces, both give CharaAiParam.None, so a mistyped cell passes through without any message.
	/// </summary>
	CharaAiParam _SetCharaAiParam(string data){
		if(data == "なし"){
			return CharaAiParam.None;
		}
		else if(data == "敵キャラなんでも"){
			return CharaAiParam.ENEMY_ETC;
		}
		else if(data == "ヒーローなんでも"){
			return CharaAiParam.HERO_ETC;
		}
		else if(data == "施設なんでも"){
			return CharaAiParam.FACTORY_ETC;
		}
		else if(data == "タンクorポンプ"){
			return CharaAiParam.TANK_POMP_ETC;
		}
		else if(data == "攻撃施設なんでも"){
			return CharaAiParam.ATTACK_FACTORY;
		}
		else if(data == "壁"){
			return CharaAiParam.WALL;
		}
		else if(data == "施設なんでもor壁"){
			return CharaAiParam.FACTORY_AND_WALL;
		}
		return CharaAiParam.None;
	}

	/// <summary>
	/// ContextMenu makes this runnable from the component's inspector menu in the editor. Each line
	/// holds a character type, a maximum level and then one 11-column block per level from 0 to
	/// that maximum inclusive, so a line with max 2 needs columns up to 2 + 3*11 - 1 = 34.
	/// </summary>
	[ContextMenu("Convert CharacterLevelDataText to Json")]
	void Convert(){

		// The asset must use CRLF line endings, since with bare LF the whole file arrives as one
		// line; if the asset is missing, Resources.Load returns null and asset.text throws before
		// anything is written.
		string[] split = {"\r\n"};
		string[] option = {","};

		// テキスト読込
		TextAsset asset = 
			Resources.Load<TextAsset>("data/CharaLevelDataList");

		// [改行]で分解
		string[] dataList = asset.text.Split(split,
			System.StringSplitOptions.None);

		IList containerList = 
			new List<IDictionary>();

		// The last split element is skipped because after a trailing CRLF it is the empty text
		// past the final line break, so the table is expected to end with a line break.
		// StringSplitOptions.None on the comma split keeps empty cells, so column positions stay
		// fixed even when a cell is blank.
		for(int ii = 0; ii < dataList.Length-1; ii++){
			IDictionary container = 
				new Dictionary<string, object>();

			// Each raw line is logged before parsing, so when a later Parse throws, the last
			// logged line is the row that failed.
			Debug.Log(dataList[ii]);

			// [,]で読込
			string[] data = dataList[ii].Split(option,
				System.StringSplitOptions.None);

			container.Add("characterType",data[0]);


			IList levelList = new List<IDictionary>();
			// A non-numeric level count throws FormatException here; because the writer opens only
			// after the loop, any such failure leaves the previous output file untouched.
			int max = int.Parse(data[1]);


			for(int jj = 0; jj < max+1;jj++){
				// Level jj's block starts at column 2 + jj*11: level 0 at 2, level 1 at 13, level
				// 2 at 24.
				int index = 2 + (jj*11);

				IDictionary dic = new Dictionary<string, object>();
				string text = data[index];
				// Unrecognised cost labels stay AssetCostKind.None and are written under that name
				// rather than raising an error; the lab cost column below is mapped the same way.
				AssetCostKind kind = AssetCostKind.None;
				if(text == "ゴールド"){
					kind = AssetCostKind.Gold;
				}
				else if(text == "マナ"){
					kind = AssetCostKind.Mana;
				}
				else if(text == "ブレイブコイズ"){
					kind = AssetCostKind.Resource;
				}
				else if(text == "ガーネストン"){
					kind = AssetCostKind.Crystal;
				}

				dic.Add("costType", kind.ToString());
				// Parsing and then calling ToString checks that the cell is an integer and
				// normalises it, for example " 050" becomes "50", but the JSON still carries it as
				// a string.
				dic.Add("costAmount", int.Parse(data[index+1]).ToString());
				dic.Add ("crystalAmount", int.Parse(data[index+2]).ToString());

				// TimeSpan.Parse takes text such as d.hh:mm:ss, and ToString writes the constant
				// format back, so 0:05:00 becomes 00:05:00.
				dic.Add("createTime", System.TimeSpan.Parse(data[index+3]).ToString());

				string text_ = data[index+4];
				AssetCostKind labKind = AssetCostKind.None;
				if(text_ == "ゴールド"){
					labKind = AssetCostKind.Gold;
				}
				else if(text_ == "マナ"){
					labKind = AssetCostKind.Mana;
				}
				else if(text_ == "ブレイブコイズ"){
					labKind = AssetCostKind.Resource;
				}
				else if(text_ == "ガーネストン"){
					labKind = AssetCostKind.Crystal;
				}

				dic.Add ("labCostType", labKind.ToString());
				dic.Add ("labCostAmount", int.Parse(data[index+5]).ToString());

				string text2 = data[index+6];
				// The lab time cell holds days, hours and minutes, each followed by its unit
				// marker: 1日2時間30分 splits into 1, 2 and 30 and becomes TimeSpan(1, 2, 30, 0),
				// written as 1.02:30:00. All three markers must be present, even for zero values,
				// or the [1] lookups throw.
				string[] explanationDay = text2.Split(new string[]{"日"},System.StringSplitOptions.None);
				string[] splitedHour2 = explanationDay[1].Split(new string[]{"時間"},System.StringSplitOptions.None);
				string[] splitedMin2 = splitedHour2[1].Split(new string[]{"分"},System.StringSplitOptions.None);

				System.TimeSpan labCreateTime = new System.TimeSpan(int.Parse(explanationDay[0]), int.Parse(splitedHour2[0]), int.Parse(splitedMin2[0]), 0);
				dic.Add ("labCreateTime",labCreateTime.ToString());


				dic.Add("hp",int.Parse(data[index+7]).ToString());

				dic.Add("attack", int.Parse(data[index+8]).ToString());
				// float.Parse and float.ToString use the current culture, so the decimal separator
				// read and written follows the machine running the conversion.
				dic.Add("attackInterval", float.Parse(data[index+9]).ToString());
				dic.Add("effectType", int.Parse(data[index+10]).ToString());
				levelList.Add(dic);
			}
			container.Add("characterLevelList",levelList);
			containerList.Add(container);
		}

		StreamWriter sw = new StreamWriter(Application.dataPath + "/Resources/data/CharaLevelDataListJson.txt",false, Encoding.UTF8);
		sw.Write(MiniJSON.Json.Serialize(containerList));
		sw.Flush();
		sw.Close();
	}

	// Json化
	[ContextMenu("Convert CharacterDataText to Json")]
	void ConvertCharacterData(){
		// One character per line with 21 fixed columns, 0 to 20: type, name and description, then
		// labels for personality, movement, walk speed, recast size and time, attack type and
		// target, ten AI target labels and stair priority.
		string[] split = {"\r\n"};
		string[] option = {","};
		
		// テキスト読込
		TextAsset asset = 
			Resources.Load<TextAsset>("data/CharaDataList");
		
		// [改行]で分解
		string[] dataList = asset.text.Split(split,
		                                     System.StringSplitOptions.None);
		
		IList containerList = 
			new List<IDictionary>();
		
		for(int ii = 0; ii < dataList.Length-1; ii++){
			IDictionary container = 
				new Dictionary<string, object>();
			
			// [,]で読込
			string[] data = dataList[ii].Split(option,
			                                   System.StringSplitOptions.None);
			
			// Name and description are copied verbatim; since the line is split on every comma,
			// these cells cannot contain commas themselves.
			container.Add("characterType",data[0]);

			container.Add ("characterName", data[1]);
			
			container.Add ("description", data[2]);
			
			// Labels matching no branch keep the initial values, CharaPersonalityType.None here
			// and CharaGaitType.Normal for movement.
			CharaPersonalityType personalityType = CharaPersonalityType.None;
			string personalityTypeData = data[3];
			if(personalityTypeData == "遊撃"){
				personalityType = CharaPersonalityType.SearchAndKill;
			}
			else if(personalityTypeData == "攻城"){
				personalityType = CharaPersonalityType.Siege;
			}
			else if(personalityTypeData == "工作"){
				personalityType = CharaPersonalityType.Work;
			}
			container.Add("personalityType", personalityType.ToString());
			
			CharaGaitType gaitType = CharaGaitType.Normal;
			string moveTypeData = data[4];
			if(moveTypeData == "浮遊"){
				gaitType = CharaGaitType.Floating;
			}
			else if(moveTypeData == "空中"){
				gaitType = CharaGaitType.Fly;
			}
			container.Add("moveType", gaitType.ToString());

			string walkSpeedTypeData = data[5];
			CharaWalkSpeedType walkSpeedType = CharaWalkSpeedType.Normal;
			// moveSpeed is derived with the enum: VeryFast 0.3, Fast 0.25, Normal 0.20, Slow 0.15,
			// VerySlow 0.1. An unmatched label keeps walkSpeedType Normal but leaves moveSpeed at
			// 0, unlike the explicit normal label.
			float moveSpeed = 0f;
			if(walkSpeedTypeData == "超速い"){
				walkSpeedType = CharaWalkSpeedType.VeryFast;
				moveSpeed = 0.3f;
			}
			else if(walkSpeedTypeData == "超遅い"){
				walkSpeedType = CharaWalkSpeedType.VerySlow;
				moveSpeed = 0.1f;
			}
			else if(walkSpeedTypeData == "速い"){
				walkSpeedType = CharaWalkSpeedType.Fast;
				moveSpeed = 0.25f;
			}
			else if(walkSpeedTypeData == "普通"){
				walkSpeedType = CharaWalkSpeedType.Normal;
				moveSpeed = 0.20f;
			}
			else if(walkSpeedTypeData == "遅い"){
				walkSpeedType = CharaWalkSpeedType.Slow;
				moveSpeed = 0.15f;
			}
			container.Add("moveSpeedType", walkSpeedType.ToString());
			container.Add ("moveSpeed", moveSpeed.ToString());

			container.Add("recastSize", int.Parse(data[6]).ToString());
			container.Add("recastTime", float.Parse(data[7]).ToString());

			// Msg.Max is the value when the attack type or attack target label is not recognised,
			// so those rows carry the string Max.
			Msg attackType = Msg.Max;
			string attackTypeData = data[8];
			if(attackTypeData == "単体"){
				attackType = Msg.ADV_ATTACK_TYPE_SIMPLE;
			}
			else if(attackTypeData == "複数"){
				attackType = Msg.ADV_ATTACK_TYPE_MALT;
			}
			container.Add ("attackType", attackType.ToString());


			Msg attackTarget = Msg.Max;
			string attackTargetData = data[9];
			if(attackTargetData == "地上"){
				attackTarget = Msg.ADV_ATTACK_TARGET_GROUND;
			}
			else if(attackTargetData == "空中"){
				attackTarget = Msg.ADV_ATTACK_TARGET_FLY;
			}
			else if(attackTargetData == "地上&空中"){
				attackTarget = Msg.ADV_ATTACK_TARGET_ALL;
			}
			container.Add ("attackTarget", attackTarget.ToString());

			// Columns 10 to 14 fill aiParamS to aiParamD and columns 15 to 19 the enemy versions,
			// each through _SetCharaAiParam.
			container.Add ("aiParamS", _SetCharaAiParam(data[10]).ToString());
			container.Add ("aiParamA", _SetCharaAiParam(data[11]).ToString());
			container.Add ("aiParamB", _SetCharaAiParam(data[12]).ToString());
			container.Add ("aiParamC", _SetCharaAiParam(data[13]).ToString());
			container.Add ("aiParamD", _SetCharaAiParam(data[14]).ToString());
			container.Add ("enemyAiParamS", _SetCharaAiParam(data[15]).ToString());
			container.Add ("enemyAiParamA", _SetCharaAiParam(data[16]).ToString());
			container.Add ("enemyAiParamB", _SetCharaAiParam(data[17]).ToString());
			container.Add ("enemyAiParamC", _SetCharaAiParam(data[18]).ToString());
			container.Add ("enemyAiParamD", _SetCharaAiParam(data[19]).ToString());

			// Starts as true, so only the second label turns stair priority off; an empty or
			// unknown cell counts as prioritised.
			bool stairPriority = true;
			string stairPriorityData = data[20];
			if(stairPriorityData == "優先する"){
				stairPriority = true;
			}
			else if(stairPriorityData == "優先しない"){
				stairPriority = false;
			}
			container.Add ("stairPriority", stairPriority.ToString());

			containerList.Add(container);
		}
		
		StreamWriter sw = new StreamWriter(Application.dataPath + "/Resources/data/CharaDataListJson.json",false, Encoding.UTF8);
		sw.Write(MiniJSON.Json.Serialize(containerList));
		sw.Flush();
		sw.Close();
	}
	
	//============================================
	
	[ContextMenu("Convert CharacterAnimeDataText to Json")]
	void ConvertCharacterAnimeData(){
		// Each line holds a character type and then six groups of three columns (name, event
		// frame, end frame) in the fixed order ATTACK, DAMAGE, WAIT, WALK, STUN, STUN_RECOVER, so
		// a line needs 19 columns. Frame cells are copied as raw strings without parsing.
		string[] split = {"\r\n"};
		string[] option = {","};
		
		// テキスト読込
		TextAsset asset = 
			Resources.Load<TextAsset>("data/CharaAnimationDataList");
		
		// [改行]で分解
		string[] dataList = asset.text.Split(split,
		                                     System.StringSplitOptions.None);
		
		IList containerList = 
			new List<IDictionary>();
		
		for(int ii = 0; ii < dataList.Length-1; ii++){
			IDictionary container = 
				new Dictionary<string, object>();
			
			// [,]で読込
			string[] data = dataList[ii].Split(option,
			                                   System.StringSplitOptions.None);
			
			container.Add("characterType",data[0]);
			
			IList animationList = new List<IDictionary>();

			IDictionary animeContainer = new Dictionary<string, object>();

			animeContainer.Add ("animationType", AnimationType.ATTACK.ToString());
			animeContainer.Add ("animationName", data[1]);
			animeContainer.Add ("eventFrame", data[2]);
			animeContainer.Add ("endFrame", data[3]);
			
			animationList.Add(animeContainer);

			// A fresh dictionary is needed for each entry because the previous one is already held
			// by animationList; reusing it would make every entry show the last values.
			animeContainer = new Dictionary<string, object>();
			animeContainer.Add ("animationType", AnimationType.DAMAGE.ToString());
			animeContainer.Add ("animationName", data[4]);
			animeContainer.Add ("eventFrame", data[5]);
			animeContainer.Add ("endFrame", data[6]);
			
			animationList.Add(animeContainer);

			animeContainer = new Dictionary<string, object>();
			animeContainer.Add ("animationType", AnimationType.WAIT.ToString());
			animeContainer.Add ("animationName", data[7]);
			animeContainer.Add ("eventFrame", data[8]);
			animeContainer.Add ("endFrame", data[9]);
			
			animationList.Add(animeContainer);

			animeContainer = new Dictionary<string, object>();
			animeContainer.Add ("animationType", AnimationType.WALK.ToString());
			animeContainer.Add ("animationName", data[10]);
			animeContainer.Add ("eventFrame", data[11]);
			animeContainer.Add ("endFrame", data[12]);
			
			animationList.Add(animeContainer);

			animeContainer = new Dictionary<string, object>();
			animeContainer.Add ("animationType", AnimationType.STUN.ToString());
			animeContainer.Add ("animationName", data[13]);
			animeContainer.Add ("eventFrame", data[14]);
			animeContainer.Add ("endFrame", data[15]);
			
			animationList.Add(animeContainer);

			animeContainer = new Dictionary<string, object>();
			animeContainer.Add ("animationType", AnimationType.STUN_RECOVER.ToString());
			animeContainer.Add ("animationName", data[16]);
			animeContainer.Add ("eventFrame", data[17]);
			animeContainer.Add ("endFrame", data[18]);			
			animationList.Add(animeContainer);

			container.Add ("animationList", animationList);
			
			containerList.Add(container);
		}
		
		StreamWriter sw = new StreamWriter(Application.dataPath + "/Resources/data/CharaAnimationDataListJson.json",false, Encoding.UTF8);
		sw.Write(MiniJSON.Json.Serialize(containerList));
		sw.Flush();
		sw.Close();
	}
	
	//============================================

	[ContextMenu("Convert HeroLevelDataText to Json")]
	void ConvertHeroLevelData(){
		
		// Columns 0 to 4 hold type, base rank, max rank, skill type and the maximum level,
		// followed by three columns per level from 0 to that maximum inclusive.
		string[] split = {"\r\n"};
		string[] option = {","};
		
		// テキスト読込
		TextAsset asset = 
			Resources.Load<TextAsset>("data/HeroDataList");
		
		// [改行]で分解
		string[] dataList = asset.text.Split(split,
		                                     System.StringSplitOptions.None);
		
		IList containerList = 
			new List<IDictionary>();
		
		for(int ii = 0; ii < dataList.Length-1; ii++){
			IDictionary container = 
				new Dictionary<string, object>();
			
			// [,]で読込
			string[] data = dataList[ii].Split(option,
			                                   System.StringSplitOptions.None);
			
			container.Add("characterType",data[0]);
			container.Add ("baseRank",int.Parse(data[1]).ToString());
			container.Add ("maxRank",int.Parse(data[2]).ToString());
		
			container.Add ("skillType", data[3]);

			int max = int.Parse(data[4]);
			
			IList levelList = new List<IDictionary>();
			
			
			for(int jj = 0; jj < max+1;jj++){
				// index points at the column before each triple, so level jj reads columns 5 +
				// jj*3 to 7 + jj*3; with max 2 the levels use 5-7, 8-10 and 11-13, and the line
				// needs 14 columns.
				int index = 4 + (jj*3);

				IDictionary dic = new Dictionary<string, object>();

				dic.Add ("exp", int.Parse(data[index+1]).ToString());
				dic.Add ("activeTime",int.Parse(data[index+2]).ToString());
				dic.Add ("rentalMoney",int.Parse(data[index+3]).ToString());

				levelList.Add(dic);
			}
			container.Add("levelList",levelList);
			containerList.Add(container);
		}
		
		StreamWriter sw = new StreamWriter(Application.dataPath + "/Resources/data/HeroDataListJson.json",false, Encoding.UTF8);
		sw.Write(MiniJSON.Json.Serialize(containerList));
		sw.Flush();
		sw.Close();
	}
}
