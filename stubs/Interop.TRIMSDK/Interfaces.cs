// Stand-in for the records system's COM SDK (Interop.TRIMSDK): the interfaces the connector names.
namespace Interop.TRIMSDK
{
    public partial interface IRecord : IBaseObject { }
    public partial interface IActionDef : IBaseObject { }
    public partial interface IClassification : IBaseObject { }
    public partial interface ILocation : IBaseObject { }
    public partial interface ILookupSet : IBaseObject { }
    public partial interface IRecordSearch { }
    public partial interface IRecordType : IBaseObject { }
    public partial interface ISchedule : IBaseObject { }
    public partial interface ISecurityCaveat : IBaseObject { }
    public partial interface ISecurityLevel : IBaseObject { }
    public partial interface IWorkflowTemplate : IBaseObject { }
}
