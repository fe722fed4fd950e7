using UnityEngine;

namespace BattleSystem{
////////////////////////////////////////////////////////////////
/*
 * ポインターのスプライト画像を扱うクラス.
 */

public class MapObjSelect: MapObjBase
{
	// コンストラクタ.
	public MapObjSelect(string prefabName) : base(prefabName)
	{
	}
} // end of class

////////////////////////////////////////////////////////////////
} // end of namespace
