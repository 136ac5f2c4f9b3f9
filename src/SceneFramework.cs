using UnityEngine;

// The base every scene class comes from (SceneBase adds the scene steps); code that only needs "a scene" holds this.
public class SceneFramework : MonoBehaviour
{
}
