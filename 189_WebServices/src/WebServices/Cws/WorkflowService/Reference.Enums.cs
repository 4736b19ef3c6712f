namespace WebServices.Cws.WorkflowService {
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:WorkflowService.service.livelink.alravia.com")]
    public enum ActivityStatus {
        
        Deleted,
        
        Done,
        
        Executing,
        
        Finished,
        
        Killed,
        
        Ready,
        
        ReadyBackground,
        
        SendingOn,
        
        Started,
        
        Suspended,
        
        Unknown,
        
        Waiting,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:WorkflowService.service.livelink.alravia.com")]
    public enum ActivitySubtype {
        
        Conditional,
        
        Initiator,
        
        ItemHandler,
        
        Milestone,
        
        Process,
        
        StartStep,
        
        Subprocess,
        
        Unknown,
        
        User,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:WorkflowService.service.livelink.alravia.com")]
    public enum ProcessStatus {
        
        ActivityLate,
        
        Archived,
        
        Completed,
        
        Late,
        
        MilestoneLate,
        
        Ok,
        
        Stopped,
        
        SubProcessLate,
        
        Suspended,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:WorkflowService.service.livelink.alravia.com")]
    public enum WorkItemStatus {
        
        Deleted,

        Done,
        
        Executing,
        
        Finished,
        
        Killed,
        
        Ready,
        
        ReadyBackground,
        
        SendingOn,
        
        Started,
        
        Suspended,
        
        Unknown,
        
        Waiting,
    }
}
