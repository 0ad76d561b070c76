namespace AdPack.WcfAdService {
    using System.Runtime.Serialization;
    using System;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Runtime.Serialization.DataContractAttribute(Name="FileData", Namespace="http://schemas.datacontract.org/2004/07/temp1234")]
    [System.SerializableAttribute()]
    public class FileData : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Guid AdPackIDField;
        
        private byte[] FileField;
        
        private string FileNameField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public System.Guid AdPackID {
            get {
                return this.AdPackIDField;
            }
            set {
                this.AdPackIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public byte[] File {
            get {
                return this.FileField;
            }
            set {
                this.FileField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public string FileName {
            get {
                return this.FileNameField;
            }
            set {
                this.FileNameField = value;
            }
        }
    }
}

namespace AdPack.WcfAdService {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://tempuri.org/temp123", ConfigurationName="WcfAdService.IWcfAdService")]
    public interface IWcfAdService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/temp123/IWcfAdService/GetAdPack", ReplyAction="http://tempuri.org/temp123/IWcfAdService/GetAdPackResponse")]
        AdPack.WcfAdService.FileData GetAdPack(string applicationID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/temp123/IWcfAdService/IsAdPackUpdated", ReplyAction="http://tempuri.org/temp123/IWcfAdService/IsAdPackUpdatedResponse")]
        bool IsAdPackUpdated(string applicationID, string userID, string companyID, string adPackID);
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class WcfAdServiceClient : System.ServiceModel.ClientBase<AdPack.WcfAdService.IWcfAdService>, AdPack.WcfAdService.IWcfAdService {
        
        /// <summary>
        ///  Initializes a new instance of WcfAdServiceClient class.
        ///  </summary>
        public WcfAdServiceClient() {
        }
        
        public WcfAdServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public WcfAdServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public WcfAdServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public WcfAdServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public AdPack.WcfAdService.FileData GetAdPack(string applicationID) {
            return base.Channel.GetAdPack(applicationID);
        }
        
        public bool IsAdPackUpdated(string applicationID, string userID, string companyID, string adPackID) {
            return base.Channel.IsAdPackUpdated(applicationID, userID, companyID, adPackID);
        }
    }
}
