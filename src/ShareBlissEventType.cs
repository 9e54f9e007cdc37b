/*
 * String names for the share-reward events raised and handled between the share-reward views.
 */
using UnityEngine;

public class ShareBlissEventType
{
	public const string INIT_SUCCEED = "InitSucceed";
	public const string GET_REWARD_SUCCEED = "GetRewardSucceed";
	public const string GET_SHARE_REWARD = "GetShareReward";
}
