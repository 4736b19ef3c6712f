/*
 * Builds a KFI context from a configuration. A new KfiState gets one GroupState per OMR group,
 * indexed from zero and named through GroupNameOrDefault. It also gets one new FieldState per
 * configured field. Each field context pairs the field's index and configuration with the
 * FieldState at the same index. Groups refers to the same list held in State.Groups.
 */
using System.Collections.Generic;
using System.Linq;
using PriraTor.Configuration.Models;
using PriraTor.Kfis.Contexts;
using PriraTor.Kfis.Models;


namespace PriraTor.Core.Kfis.Contexts
{
    public class BasicKfiContext : IKfiContext
    {
        public IReadOnlyList<IKfiFieldContext> Fields { get; init; }
        public required IReadOnlyList<GroupState> Groups { get; init; }
        public required KfiConfiguration KfiConfiguration { get; set; }
        public required KfiState State { get; init; }



        
        public static BasicKfiContext FromKfi( KfiConfiguration kfi){

            var state = new KfiState{
                Groups = Enumerable.Range(0,kfi.OmrGroups.Count).Select( i => new GroupState{Index=i,Name=kfi.GroupNameOrDefault(i)}).ToList(),
                Fields = kfi.Fields.Select( (field,index) => new FieldState()).ToList(),
                ZonalPages = new Dictionary<int, ZonalPageInfo>()
            };          
                

            var context = new BasicKfiContext{
                KfiConfiguration = kfi,
                State = state,
                Fields = kfi.Fields.Select((field,index) => new FieldSettingsAndState(index,field,state.Fields[index])).ToList(),
                Groups = state.Groups
            };

            return context;
        }
      
    }
}
