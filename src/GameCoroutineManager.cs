/*
 * Singleton holding one coroutine field and two callback delegate types, one of which returns T.
 */
using UnityEngine;
using GameToolsOperator;

public class GameCoroutineManager : SingletonClass<GameCoroutineManager>
{

	Coroutine coroutine;

	public delegate void CallBackEvent(params object[] args);
	public delegate T CallBackEvent<T>(params object[] args);
}
