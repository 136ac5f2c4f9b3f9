using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An essence (supplier) found in a world: its stock, its owner with the defenders and the
/// manager who runs the production.
/// </summary>
[Serializable]
public class Essence
{
	public const int DefencerCount = 5;

	[Serializable]
	public class Manager
	{
		public long _mngSlot1;
		public long _setMaterial;
		public long _getEssence;
		public DateTime _lastProduceTime;
		public double _lastProduceTimeDouble;
	}

	[Serializable]
	public class Owner
	{
		public int _userId;
		public string _userName = string.Empty;
		public int _defSkill;
		public int _maxBlind;
		public int _getDefence;
		public int _getOffense;
		public Manager _manager = new Manager();
		public List<EssenceDefencer> _defencer = new List<EssenceDefencer>();

		public Owner()
		{
			for (int i = 0; i < DefencerCount; ++i)
			{
				_defencer.Add(new EssenceDefencer());
			}
		}
	}

	public long _idx;
	public int _essenceId;
	public long _essence;
	public long _maxEssence;
	public DateTime _limitTime;
	public double _limitTimeDouble;
	public DateTime _protectionTime;
	public double _protectionTimeDouble;
	public Owner _owner = new Owner();

	public DesignEssenceProduction GetDesignEssenceProduction()
	{
		return TableManager.Instance.getEssenceProduction(_essenceId);
	}

	// The item that the essence produces.
	private DesignItem GetProduceItem()
	{
		DesignEssenceProduction production = GetDesignEssenceProduction();
		return (production == null) ? null : TableManager.Instance.GetDesignItem(production._itemType);
	}

	public UIAtlas GetEssenceAtlas()
	{
		DesignItem item = GetProduceItem();
		return (item == null) ? null : ResManager.GetAtlas(item._folder, item._atlas);
	}

	public string GetEssenceSpriteName()
	{
		DesignItem item = GetProduceItem();
		return (item == null) ? string.Empty : item._image;
	}

	// Icon on the world map: the gem of the produced essence.
	public string GetIconName()
	{
		DesignEssenceProduction production = GetDesignEssenceProduction();
		if (production == null)
		{
			return string.Empty;
		}
		return Currency.GetCurrencySpriteName((Currency.eCurrency)(production._itemType - Currency.ItemIdBase));
	}
}
