/*
 * Builds a placeholder card: on Awake it instantiates the card prefab matching _objectType as a
 * child, gives the card no data so it shows its Off face, then removes itself.
 */
using UnityEngine;

public class AttachObject : MonoBehaviour
{

	public enum ObjectType
	{
		Character,   
		Monster,
		Item,
	}

	public ObjectType _objectType;

	void Awake()
	{
		GameObject prefab = null;
		if(_objectType == ObjectType.Character)
		{
			prefab = ResManager.GetObject("Prefab/Object/","Prefab_CharacterCard");
			GameObject child = NGUITools.AddChild(gameObject,prefab);
			CharacterCard script = child.GetComponent<CharacterCard>();
			script.setCard(null,BaseCard.CardType.Character_Normal);
		}
		else if(_objectType == ObjectType.Monster)
		{
			prefab = ResManager.GetObject("Prefab/Object/","Prefab_MonsterCard");
			GameObject child = NGUITools.AddChild(gameObject,prefab);
			MonsterCard script = child.GetComponent<MonsterCard>();
			script.setCard(null,BaseCard.CardType.Monster_Normal);
		}
		else if(_objectType == ObjectType.Item)
		{
			prefab = ResManager.GetObject("Prefab/Object/","Prefab_ItemCard");
			GameObject child = NGUITools.AddChild(gameObject,prefab);
			ItemCard script = child.GetComponent<ItemCard>();
			script.setCard(null,BaseCard.CardType.Item_Normal);
		}
		// Invoke with zero delay defers the removal. Destroy(this) removes only this component, so
		// the child card stays in place.
		Invoke("SelfDestroy",0f);
	}

	void SelfDestroy()
	{
		Destroy(this);
	}
}
