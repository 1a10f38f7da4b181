/*
 * Saves and restores player progress, which is thirteen integers in
 * SettingsLoader.m_settingsLoader.progress, through the shared GameSerializer and one named save
 * file. Both methods use the serializer's single in-memory buffer: saveState clears it, fills it,
 * writes the file and clears it again, and loadState reads the file into it, copies the values out
 * and then clears it. Each slot index must stay paired with the same key in both methods, or
 * values come back in the wrong slots.
 */
using UnityEngine;

namespace DHSave
{
    public class ProgressState
    {
		/// <summary>
		/// Key names for the progress slots: slot 0 is CurrentXP, and slots 1 to 12 follow the
		/// order of the constants below.
		/// </summary>
		private const string CurrentXP = "CurrentXP";
		private const string FighterStamina = "FighterStamina";
		private const string FighterGuts = "FighterGuts";
		private const string FighterArmor = "FighterArmor";
		private const string MageMeditation = "MageMeditation";
		private const string MageWillpower = "MageWillpower";
		private const string MageConcentration = "MageConcentration";
		private const string HealerBlessing = "HealerBlessing";
		private const string HealerSynergy = "HealerSynergy";
		private const string HealerKarma = "HealerKarma";
		private const string ArcherVenom = "ArcherVenom";
		private const string ArcherWard = "ArcherWard";
		private const string ArcherClairvoyance = "ArcherClairvoyance";

		public const string SaveFileName = "__DUNGEON_HEARTS_DATA__";
		
		public ProgressState ()
		{
		}
		
		public bool saveStateExists()
		{
			return GameSerializer.Instance.SerializedDataExists(SaveFileName);
		}
		
		public void saveState()
		{
			GameSerializer gs = GameSerializer.Instance;

			gs.ClearSerializedData ();

			// The array must hold at least 13 entries or indexing past its end throws. When the
			// array is null nothing is added, but the file is still written from the emptied
			// buffer.
			int[] progress = SettingsLoader.m_settingsLoader.progress;
			if (progress != null) {
				gs.SaveInt (CurrentXP, progress [0]);
				gs.SaveInt (FighterStamina, progress [1]);
				gs.SaveInt (FighterGuts, progress [2]);
				gs.SaveInt (FighterArmor, progress [3]);
				gs.SaveInt (MageMeditation, progress [4]);
				gs.SaveInt (MageWillpower, progress [5]);
				gs.SaveInt (MageConcentration, progress [6]);
				gs.SaveInt (HealerBlessing, progress [7]);
				gs.SaveInt (HealerSynergy, progress [8]);
				gs.SaveInt (HealerKarma, progress [9]);
				gs.SaveInt (ArcherVenom, progress [10]);
				gs.SaveInt (ArcherWard, progress [11]);
				gs.SaveInt (ArcherClairvoyance, progress [12]);
			}

			gs.SerializeDataToFile (SaveFileName);

			gs.ClearSerializedData ();
			Debug.Log ("save progress");
		}
		
		public void loadState()
		{
			GameSerializer gs = GameSerializer.Instance;
			gs.DeserializeDataFromFile (SaveFileName);
			// A new array replaces the stored one instead of being filled in place.
			int[] progress = new int[13];

			progress[0] = gs.LoadInt (CurrentXP);
			progress[1] = gs.LoadInt (FighterStamina);
			progress[2] = gs.LoadInt (FighterGuts);
			progress[3] = gs.LoadInt (FighterArmor);
			progress[4] = gs.LoadInt (MageMeditation);
			progress[5] = gs.LoadInt (MageWillpower);
			progress[6] = gs.LoadInt (MageConcentration);
			progress[7] = gs.LoadInt (HealerBlessing);
			progress[8] = gs.LoadInt (HealerSynergy);
			progress[9] = gs.LoadInt (HealerKarma);
			progress[10] = gs.LoadInt (ArcherVenom);
			progress[11] = gs.LoadInt (ArcherWard);
			progress[12] = gs.LoadInt (ArcherClairvoyance);

			SettingsLoader.m_settingsLoader.progress = progress;

			gs.ClearSerializedData ();
			Debug.Log ("progress loaded");
		}
    }
}
