// The result of a clan challenge (MessageTeamChallengeResultBar).
using System.Collections;

public class MessageTeamChallengeResultProxy : MessageProxy {

	private string ownerName = string.Empty;
	private int ownerScore;
	private string opponentName = string.Empty;
	private int opponentScore;

	public string getOwnerName() { return ownerName; }
	public int getOwnerScore() { return ownerScore; }
	public string getOpponentName() { return opponentName; }
	public int getOpponentScore() { return opponentScore; }
	/// <summary>
	/// Strictly greater: 3 to 3 gives false here and true from isDraw. 2 to 3 gives false for both,
	/// meaning the opponent won.
	/// </summary>
	public bool hasOwnerWon() { return ownerScore > opponentScore; }
	public bool isDraw() { return ownerScore == opponentScore; }

	public override void Unserialize(Hashtable serialized) {
		base.Unserialize(serialized);
		Hashtable inner = serialized["MessageTeamChallengeResultProxy"] as Hashtable;
		// A missing section leaves both scores at 0, which reads as a draw.
		if (inner == null) return;
		ownerName = inner.getString("owner_name") ?? string.Empty;
		ownerScore = inner.getInt("owner_score");
		opponentName = inner.getString("opponent_name") ?? string.Empty;
		opponentScore = inner.getInt("opponent_score");
	}
}
