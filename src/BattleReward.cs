/*
 * Serializable record of six integer reward amounts with no behavior of its own.
 */
using System;

[Serializable]
public class BattleReward
{
	public int _getHonorPoint;

	public int _intimacyWorldId;

	public int _getIntimacy;

	public int _getRankPoint;

	public int _getIndustryPoint;

	public int _getExpeditionTicket;
}
