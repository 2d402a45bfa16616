/*
 * Holds only string constants and has no behaviour of its own. Comments group them into lobby,
 * game and fallback-extension sets, and their names use the RP_, RQ_, ZONE_, MOD_NAME_, MODE_ and
 * MESSAGE_ prefixes. Because they are const, each value is copied into the code that uses it when
 * that code is compiled, and it is read through the class name without an instance.
 */
using UnityEngine;

/*
 * Handlers.
 */
public class RQ_RP : MonoBehaviour {
  //ZONE_LOBBY
  public const string RP_RECONNECTION_ERROR = "reconnectionError";
  public const string RP_RECONNECTION_USER = "reconnectionUser";
  public const string RP_WAIT_PLAYER = "waitPlayer";
  public const string RP_MATCH_MAKING = "mactchMaking";
  public const string RP_MATCH_LAUNCH = "mactchLaunch";

  //ZONE_GAME
  public const string ZONE_LOBBY = "EredanBattleLobby";
  public const string ZONE_GAME = "EredanBattle";
  public const string MOD_NAME_GAME = "GameLogic";
  public const string MOD_NAME_GAME_PVE = "GameLogicPve";
  public const string MOD_NAME_GAME_PVE_PVE = "GameLogicPvePve";
  public const string RP_ANNULATION_OK = "annulationOK";
  public const string RP_ROOM_VARS = "roomVars";
  public const string RP_NO_DEFY = "noDefy";
  public const string RP_NO_REASON = "noReason";
  public const string RP_CHOICE_CARD = "choiceCard";
  public const string RP_CHOICE_CARD_DEF = "choiceCardDef";
  public const string RP_DICE_RESULT = "diceResult";
  public const string RP_END_ROUND = "endRound";
  public const string RP_START_ROUND = "startRound";
  public const string RP_DISPLAY_CARD_FIGHT = "displayCardFight";
  public const string RP_PLAY_ANIM = "playAnim";
  public const string RP_START_TIMER = "startTimer";
  public const string RP_END_TIMER = "endTimer";
  public const string RP_LEAVE = "leave";
  public const string RP_RECEIVE_EMOTE = "receiveEmote";

  //FALLBACK EXTENSION
  public const string RP_FK_INIT_ADV_EXT = "fkInitAdvancedExtension";
  public const string RP_FK_STOP_ADV_EXT = "fkStopAdvancedExtension";
  public const string RP_FK_USER_VARS = "userVars";
  public const string RP_FK_USER_COUNT = "userCount";
  public const string RP_FK_BLUEBOXED = "blueBoxed";
  public const string RP_FK_ROOM_DESTROYED = "roomDestroyed";

  /// <summary>
  /// The RQ_FK_ values, like MESSAGE_ID_KEY, share the fkAdv prefix, while the RP_FK_ values do
  /// not.
  /// </summary>
  public const string RQ_FK_RECLAIM_MSG = "fkAdvReclaimMsg";
  public const string RQ_FK_CLEANUP = "fkAdvCleanup";

  public const string RQ_LOBBY_NEW_LOGIN = "lobby";
  public const string RQ_LOBBY_RECONNECT = "lobbyReconnect";
  public const string RQ_PVE = "PVE";
  public const string RQ_ANNULER = "annulerPartie";
  public const string RQ_SPECTATE = "spectatePartie";
  public const string RQ_ROOM_VARS = "getRoomVars";

  public const string RQ_WAIT_PVP = "waitPVP";
  public const string RQ_PLAY_CARD = "playCard";
  public const string RQ_PLAY_DICE = "playDice";
  public const string RQ_VALID_DICE = "validDice";
  public const string RQ_NEXT_ROUND = "nextRound";
  public const string RQ_SEND_EMOTE = "sendEmote";

  /// <summary>
  /// The MODE_ values differ in letter case: PvePve and Spectate are capitalised, while defi,
  /// survival and training are lower case, so an ordinal comparison with them is case-sensitive.
  /// </summary>
  public const string MODE_PVEPVE = "PvePve";
  public const string MODE_SPECTATE = "Spectate";
  public const string MODE_DEFI = "defi";
  public const string MODE_SURVIVAL = "survival";
  public const string MODE_TRAINING = "training";

  public const string MESSAGE_ID_KEY = "fkAdvMsgId";
}
