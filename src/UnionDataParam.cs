/*
 * One union's state, which UnionManager keys by _unionId.
 */
using System;

[Serializable]
public class UnionDataParam
{
	public int _unionId;
	public int _level;
	public bool _isEstablished;
}
