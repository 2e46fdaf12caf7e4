/*
 * Holds rows of a sound table that map an alias and a data type to a cue sheet and cue name, with
 * lookups over the loaded rows: FindIndex searches by cue sheet and cue name, and GetByName by
 * alias and type.
 */
using System;
using Engine.Utility;

namespace Engine.Sound
{
    public class SoundMastersRow : CSVRow
    {
        public SoundMastersRow() {}
        public SoundMastersRow(string aliasName,string cueSheetName,string cueName,string dataType)
        {
            this.aliasName = aliasName;
            this.cueSheetName = cueSheetName;
            this.cueName = cueName;
            this.dataType = dataType;
        }

        /// <summary>
        /// 別名を指定できます。
        /// </summary>
        public string aliasName
        {
            get;
            set;
        }

        /// <summary>
        /// CueSheetのファイル名。
        /// </summary>
        public string cueSheetName
        {
            get;
            set;
        }

        /// <summary>
        /// Cue名。
        /// </summary>
        public string cueName
        {
            get;
            set;
        }

        /// <summary>
        /// Compared with the lowercased DataType name, so table values must be "se", "bgm" or
        /// "voice" to match.
        /// </summary>
        public string dataType
        {
            get;set;
        }
    }

    public class SoundMasters : CSVReadable<SoundMastersRow>
    {

        public enum DataType {
            Se,
            Bgm,
            Voice,
        }

#region Query

        /// <summary>
        /// CueSheet名とCue名でエクセルの行を探し、その行へのインデックスをかえす。
        /// 見つからなかったら-1を返す
        /// </summary>
        /// <param name="cueSheetName">CueSheet名</param>
        /// <param name="cueName">Cue名</param>
        /// <returns>見つかった行へのインデックス。見つからなかったら-1を返す</returns>
        public int FindIndex(string cueSheetName, string cueName)
        {
            // Linear scan with exact, case-sensitive comparison; with duplicates, the first
            // matching row's index is returned.
            for (int i = 0; i < rowList.Count; ++i)
            {
                SoundMastersRow soundMastersRow = rowList[i];

                if ((soundMastersRow.cueSheetName == cueSheetName) &&
                    (soundMastersRow.cueName == cueName))
                {
                    return i;
                }
            }
            
            return -1;
        }
        public SoundMastersRow GetByName(string name,DataType type)
        {
            foreach(var row in rowList){
                // type.ToString().ToLower() turns DataType.Bgm into "bgm"; the alias match is
                // case-sensitive, and the first matching row wins.
                if(row.aliasName == name && row.dataType == type.ToString().ToLower()){
                    return row;
                }
            }
            return null;
        }
        
#endregion

    }
}
