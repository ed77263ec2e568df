/*
 * Read-only view of one battle: its id, its match id and its participants. It is built from
 * BattleResponse objects. The nested participant struct is filled the same way, so one
 * FromBattleResponse call converts a whole battle tree.
 */
using CSR.BackEnd;

public class BattleDataModel
{
	private int id;
	private int matchId;
	private ParticipantDataModel[] participants;

	public BattleDataModel(int id, int matchId, ParticipantDataModel[] participants)
	{
		this.id = id;
		this.matchId = matchId;
		this.participants = participants;
	}

	public int Id => id;

	public int MatchId => matchId;

	/// <summary>
	/// Returns the stored array itself, so changes to its elements are seen by every holder of this
	/// model.
	/// </summary>
	public ParticipantDataModel[] Participants => participants;

	public static BattleDataModel[] FromBattlesResponse(BattleResponse[] battleResponse)
	{
		// Keeps input order; an empty response array gives an empty array.
		BattleDataModel[] battleDataModels = new BattleDataModel[battleResponse.Length];
		for (int i = 0; i < battleDataModels.Length; i++)
		{
			battleDataModels[i] = FromBattleResponse(battleResponse[i]);
		}

		return battleDataModels;
	}

	public static BattleDataModel FromBattleResponse(BattleResponse battleResponse)
	{
		return new BattleDataModel(battleResponse.id, battleResponse.matchId, ParticipantDataModel.FromParticipantsResponse(battleResponse.participants));
	}

	/// <summary>
	/// A value type, so reading an element from Participants gives a copy.
	/// </summary>
	public struct ParticipantDataModel
	{
		private int id;
		private int playerId;
		private bool isWinner;

		public ParticipantDataModel(int id, int playerId, bool isWinner)
		{
			this.id = id;
			this.playerId = playerId;
			this.isWinner = isWinner;
		}

		public int Id => id;

		public int PlayerId => playerId;

		public bool IsWinner => isWinner;

		/// <summary>
		/// Copies id, playerId and isWinner from each response in order.
		/// </summary>
		public static ParticipantDataModel[] FromParticipantsResponse(ParticipantResponse[] participantResponse)
		{
			ParticipantDataModel[] participantDataModels = new ParticipantDataModel[participantResponse.Length];
			for (int i = 0; i < participantDataModels.Length; i++)
			{
				participantDataModels[i] = new ParticipantDataModel(participantResponse[i].id, participantResponse[i].playerId, participantResponse[i].isWinner);
			}

			return participantDataModels;
		}
	}
}
