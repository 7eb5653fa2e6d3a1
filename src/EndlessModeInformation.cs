using System.Collections.Generic;
using UnityEngine;

public class EndlessStageInfo : DataObject<EndlessStageInfo>
{
	public List<ListWaveTypeInfo> listWaveTypeInfo;
}
[System.Serializable]
public class ListWaveTypeInfo
{
	public string myName;//nam cua list wave type infon( ex: NR, AI, RE)
	public RandomValue numTypesCanBeCreated;//so luong wave type can random ra
	public List<SecondaryMonsterTypeInfo> listMonsterTypeInfo;//list cac wave type infor co the random trong list nay
}
[System.Serializable]
public class SecondaryMonsterTypeInfo
{
	public string pathOfMonsterTypeInfo;//de de dang copy, path trong EndlessMonsterTypeInfo dung path(reference) den ModeInformation
	public int weight;//weight khi random

	public MonsterTypeInfo monsterTypeInfo
	{
		get
		{
			// The path must not be null. An empty string means no type and returns null without
			// loading anything.
			if (pathOfMonsterTypeInfo.Equals(string.Empty))
			{
				return null;
			}
			return Constant.GetAssest<MonsterTypeInfo>(pathOfMonsterTypeInfo);
		}
	}
}


public class MonsterTypeInfo : DataObject<MonsterTypeInfo>
{
	public List<string> pathsOfMonsterWavePattern;//list wave pattern cua wave type nay ( Easy_01, hard_01, extreamly...., NMV)
	/// <summary>
	/// This cache is not saved and is rebuilt on access.
	/// </summary>
	[System.NonSerialized]List<WaveController> _listMonsterWavePatterns;

	/// <summary>
	/// This counts paths, not patterns that actually loaded, so it can exceed
	/// listMonsterWavePatterns.Count.
	/// </summary>
	public int numMonsterWavePattern
	{
		get
		{
			if(pathsOfMonsterWavePattern != null)
			{
				return pathsOfMonsterWavePattern.Count;
			}
			return 0;
		}
	}

	/// <summary>
	/// _index must be in 0..numMonsterWavePattern-1. Each call loads the asset again instead of
	/// using the cached list.
	/// </summary>
	public WaveController GetMonsterWavePatternAtIndex(int _index)
	{
		return Constant.GetAssest<WaveController>(pathsOfMonsterWavePattern[_index]);
	}

	public List<WaveController> listMonsterWavePatterns
	{
		get
		{
			// The cache is rebuilt whenever it is empty, so if no path loads, every access
			// retries. Paths that fail to load are skipped, so list positions can differ from path
			// positions.
			if(_listMonsterWavePatterns == null 
			   || _listMonsterWavePatterns.Count == 0)
			{
				_listMonsterWavePatterns = new List<WaveController>();
				WaveController tempWaveController = null;
				for (int i = 0; i < pathsOfMonsterWavePattern.Count; i++)
				{
					tempWaveController = Constant.GetAssest<WaveController>(pathsOfMonsterWavePattern[i]);
					if (tempWaveController != null)
					{
						_listMonsterWavePatterns.Add(tempWaveController);
					}
				}
			}
			return _listMonsterWavePatterns; 
		}
	}
}
