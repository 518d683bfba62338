/*
 * Loads the game's data tables from one binary resource by deserializing twenty-two arrays in a
 * fixed sequence with BinaryFormatter. The string overload reads the resource as a TextAsset and
 * passes its bytes to the byte overload. That overload fills each ref argument in turn. A custom
 * binder resolves every serialized type name against the running assembly, so data written by
 * another build of it still binds.
 */
using UnityEngine;
using System;
using System.IO;
using
System.Collections.Generic;
using
System.Runtime.Serialization;
using
System.Runtime.Serialization.Formatters.Binary;
using CharacterDB;

namespace Table
{
	sealed class AllowAllAssemblyVersionsDeserializationBinder : System.Runtime.Serialization.SerializationBinder
	{
		/// <summary>
		/// Ignores the assembly name stored in the data and looks the type up in the executing
		/// assembly instead; Type.GetType returns null when that assembly has no such type.
		/// </summary>
		public override Type BindToType(string assemblyName, string typeName)
		{
			Type typeToDeserialize = null;
			String currentAssembly = System.Reflection.Assembly.GetExecutingAssembly().FullName;
			
			// In this case we are always using the current assembly
			assemblyName = currentAssembly;
			
			// Get the type using the typeName and assemblyName
			typeToDeserialize = Type.GetType(String.Format("{0},{1}",
					typeName, assemblyName));
			
			return typeToDeserialize;
		}
	}

	public class Loader
	{
		public
		Loader(){}
		/// <summary>
		/// Returns the string "Fail" when the resource is missing or is not a TextAsset, or when
		/// deserialization fails, and "Success" otherwise. The ref arrays are passed straight
		/// through to the byte overload.
		/// </summary>
		public string LoadBinaryFile( string _strFileName,
			ref CHARACTER[]	CHARACTER,
			ref MISSION[] MISSION,
			ref EXP_LEVEL[]	EXP,
			ref CHARACTER_LEVEL[] CHARACTER_LEVEL,
			ref
			CHARACTER_HP[] CHARACTER_HP,
			ref MONSTER[] MONSTER,
			ref STAGE[]	STAGE,
			ref MON_CREATE[] MON_CREATE,
			ref
			MON_ACTION[] MON_ACTION,
			ref BOSS_CREATE[] BOSS_CREATE,
			ref BONUS_CREATE[] BONUS_CREATE,
			ref STAGE_BONUS[] Stage_Bonus,
			ref BOSS[] Boss,
			ref BOSS_ACTION[]	Boss_Action,
			ref SHOOT[] Shoot,
			ref ITEM_SHOP[]	Item_Shop,
			ref ITEM[] Item,
			ref PET[] Pet,
			ref ITEM_GROUP[] Item_Group,
			ref STRING_TABLE[] String_Table,
			ref COMPOSE[] Compose,
			ref REWARD_ITEM[] Reward_Item)
		{
			TextAsset tex = Resources.Load(_strFileName) as TextAsset;
			if (tex == null)
				return "Fail";
			
			bool bIsSuccess = LoadBinaryFile(tex.bytes,
				ref CHARACTER,
				ref MISSION,
				ref
				EXP,
				ref CHARACTER_LEVEL,
				ref CHARACTER_HP,
				ref MONSTER,
				ref STAGE,
				ref MON_CREATE,ref
				MON_ACTION,
				ref BOSS_CREATE,
				ref BONUS_CREATE,
				ref Stage_Bonus,
				ref Boss,
				ref
				Boss_Action,
				ref Shoot,
				ref Item_Shop,
				ref Item,
				ref Pet,
				ref Item_Group,
				ref String_Table,
				ref Compose,
				ref Reward_Item);
			
			return
			bIsSuccess == true ? "Success" : "Fail";
		}
		
		public bool LoadBinaryFile(byte[] bytes,
			ref CHARACTER[] CHARACTER,
			ref MISSION[]	MISSION,
			ref EXP_LEVEL[] EXP,
			ref CHARACTER_LEVEL[] CHARACTER_LEVEL,
			ref CHARACTER_HP[]
			CHARACTER_HP,
			ref MONSTER[] MONSTER,
			ref STAGE[]	STAGE,
			ref MON_CREATE[]	MON_CREATE,
			ref MON_ACTION[] MON_ACTION,
			ref BOSS_CREATE[] BOSS_CREATE,
			ref BONUS_CREATE[] BONUS_CREATE,
			ref STAGE_BONUS[] Stage_Bonus,
			ref BOSS[] Boss,
			ref BOSS_ACTION[] Boss_Action,
			ref SHOOT[] Shoot,
			ref ITEM_SHOP[]
			Item_Shop,
			ref ITEM[] Item,
			ref PET[] Pet,
			ref ITEM_GROUP[] Item_Group,
			ref STRING_TABLE[] String_Table,
			ref COMPOSE[] Compose,
			ref REWARD_ITEM[] Reward_Item)
		{
			Stream stream = new MemoryStream(bytes);
			
			try
			{
				IFormatter formatter = new BinaryFormatter();
				// The binder must be set before the first Deserialize call so that every type
				// lookup goes through it.
				formatter.Binder = new AllowAllAssemblyVersionsDeserializationBinder();
				
				// With offset 0 the whole input is copied into arBuffer and read through a second
				// stream; a nonzero offset would skip that many leading bytes.
				int offset = 0;
				
				stream.Seek(offset, SeekOrigin.Begin);
				
				byte[] arBuffer = new byte[stream.Length - offset];
				
				stream.Read(arBuffer, 0, (int)stream.Length - offset);
				
				stream.Seek(offset, SeekOrigin.Begin);
				
				MemoryStream memStream = new MemoryStream(arBuffer, 0, arBuffer.Length);
				
				// Each Deserialize call reads the next object from where the previous one stopped,
				// so this order must match the order in which the file was written. Reordering or
				// inserting a table misaligns every later read, and the cast then throws.
				CHARACTER = (CHARACTER[])formatter.Deserialize(memStream);
				
				MISSION = (MISSION[])formatter.Deserialize(memStream);
				
				EXP = (EXP_LEVEL[])formatter.Deserialize(memStream);
				
				CHARACTER_LEVEL = (CHARACTER_LEVEL[])formatter.Deserialize(memStream);
				
				CHARACTER_HP = (CHARACTER_HP[])formatter.Deserialize(memStream);
				
				MONSTER = (MONSTER[])formatter.Deserialize(memStream);
				
				STAGE = (STAGE[])formatter.Deserialize(memStream);
				
				MON_CREATE = (MON_CREATE[])formatter.Deserialize(memStream);
				
				MON_ACTION = (MON_ACTION[])formatter.Deserialize(memStream);
				
				BOSS_CREATE = (BOSS_CREATE[])formatter.Deserialize(memStream);
				
				BONUS_CREATE = (BONUS_CREATE[])formatter.Deserialize(memStream);
				
				Stage_Bonus = (STAGE_BONUS[])formatter.Deserialize(memStream);
				
				Boss = (BOSS[])formatter.Deserialize(memStream);
				
				Boss_Action = (BOSS_ACTION[])formatter.Deserialize(memStream);
				
				Shoot = (SHOOT[])formatter.Deserialize(memStream);
				
				Item_Shop = (ITEM_SHOP[])formatter.Deserialize(memStream);
				
				Item = (ITEM[])formatter.Deserialize(memStream);
				
				Pet = (PET[])formatter.Deserialize(memStream);
				
				Item_Group = (ITEM_GROUP[])formatter.Deserialize(memStream);
				
				String_Table = (STRING_TABLE[])formatter.Deserialize(memStream);
				
				Compose = (COMPOSE[])formatter.Deserialize(memStream);
				
				Reward_Item = (REWARD_ITEM[])formatter.Deserialize(memStream);
				
				memStream.Close();
				
				return true;
			}
			catch (Exception e)
			{
				// Any exception is logged and reported as false. Arrays assigned before the
				// failing read keep their new values, and later ones keep what the caller passed.
				Debug.LogError("LoadBinaryFile : " + e.Message);
				return false;
			}
			finally
			{
				// Runs on both success and failure, closing the input stream.
				stream.Close();
			}
		}
	}
}
