// Stand-in for the Therefore client's COM library (Therefore.API): categories, case definitions, their fields and the
// keyword dictionaries, loaded from the stand-in store.
using System.Collections;
using System.Runtime.InteropServices;
using Therefore.API.StandIn;

namespace Therefore.API
{
    public class TheCategoryField
    {
        internal TheCategoryField(FieldInfo info) => Info = info;

        internal FieldInfo Info { get; }

        public int FieldNo => Info.FieldNo;
        public string ColName => Info.ColName;
        public string Caption => Info.Caption;
        public TheCategoryFieldType FieldType => Info.Type;
        public int Length => Info.Length;
        public bool Mandatory => Info.Mandatory;
        public int TypeNo => Info.TypeNo;
        public int BelongsToTable => Info.BelongsToTable;
        public bool IsSingleKeyword => Info.Keyword == "single";
        public bool IsMultipleKeyword => Info.Keyword == "multiple";

        /// <summary>The name a table value is written under in the index data.</summary>
        public string IndexDataFieldName => Info.ColName;
    }

    /// <summary>The fields of a category or case definition.</summary>
    public abstract class TheFieldContainer
    {
        internal CategoryInfo Info { get; set; }

        protected CategoryInfo Loaded => Info ?? throw new COMException("The category is not loaded.", unchecked((int)0x80040003));

        public int FieldCount => Loaded.Fields.Count;

        public bool IsFulltextEnabled => Loaded.FullText;

        public TheCategoryField GetFieldByIndex(int nIx) =>
            nIx >= 0 && nIx < Loaded.Fields.Count ? new TheCategoryField(Loaded.Fields[nIx]) : throw new COMException($"Field index {nIx} is out of range.", unchecked((int)0x8002000B));

        public TheCategoryField GetFieldByFieldNo(int nFieldNo) =>
            new(Loaded.Fields.FirstOrDefault(f => f.FieldNo == nFieldNo) ?? throw new COMException($"The field number {nFieldNo} does not exist in '{Loaded.Name}'.", unchecked((int)0x80040004)));

        public TheCategoryField GetFieldByColName(string strColName) =>
            new(Loaded.Fields.FirstOrDefault(f => string.Equals(f.ColName, strColName, StringComparison.OrdinalIgnoreCase))
                ?? throw new COMException($"The field '{strColName}' does not exist in '{Loaded.Name}'.", unchecked((int)0x80040004)));
    }

    public class TheCategory : TheFieldContainer, ITheCategory
    {
        public void Load(int nCtgryNo, TheServer pServer) =>
            Info = pServer.Store.Read(s => s.Categories.FirstOrDefault(c => c.No == nCtgryNo))
                ?? throw new COMException($"The category {nCtgryNo} does not exist.", unchecked((int)0x80040005));

        public void Load(string strCtgryName, TheServer pServer) =>
            Info = pServer.Store.Read(s => s.Categories.FirstOrDefault(c => string.Equals(c.Name, strCtgryName, StringComparison.OrdinalIgnoreCase)))
                ?? throw new COMException($"The category '{strCtgryName}' does not exist.", unchecked((int)0x80040005));

        public string Name
        {
            get => Loaded.Name;
            set => Loaded.Name = value;
        }

        public int CtgryNo => Loaded.No;

        public TheAutoAppendMode AutoAppendMode => Loaded.AutoAppendMode;
    }

    public class TheCaseDefinition : TheFieldContainer
    {
        public void Load(int nCaseDefNo, TheServer pServer) =>
            Info = pServer.Store.Read(s => s.CaseDefinitions.FirstOrDefault(c => c.No == nCaseDefNo))
                ?? throw new COMException($"The case definition {nCaseDefNo} does not exist.", unchecked((int)0x80040005));

        public string Name => Loaded.Name;

        public int CaseDefinitionNo => Loaded.No;
    }

    public class TheKeyword
    {
        public string Name { get; set; }

        public int ID { get; internal set; }

        public bool Deactivated { get; set; }
    }

    public class TheKeywordDictionary : ITheEnumerable
    {
        private readonly List<TheKeyword> _keywords = new();
        private int _typeNo;

        public void LoadByTypeNo(int nTypeNo, TheServer pServer)
        {
            _typeNo = nTypeNo;
            _keywords.Clear();
            _keywords.AddRange(pServer.Store.Read(s => s.Keywords.Where(k => k.TypeNo == nTypeNo)
                .Select(k => new TheKeyword { Name = k.Name, ID = k.ID, Deactivated = k.Deactivated }).ToList()));
        }

        public void Add(TheKeyword pKeyword) => _keywords.Add(pKeyword);

        /// <summary>Stores the keywords added since the load; each gets its identifier here.</summary>
        public void SaveChanges(TheServer pServer) => pServer.Store.Update(s =>
        {
            foreach (var keyword in _keywords.Where(k => k.ID == 0))
            {
                keyword.ID = s.Keywords.Select(k => k.ID).DefaultIfEmpty(0).Max() + 1;
                s.Keywords.Add(new KeywordInfo { TypeNo = _typeNo, ID = keyword.ID, Name = keyword.Name, Deactivated = keyword.Deactivated });
            }
        });

        public IEnumerator GetEnumerator() => _keywords.GetEnumerator();
    }
}
