/*
 * Builds a model from a flat list of FieldValue entries: the model claims each entry whose current
 * first key names a member of its field enum. Claimed entries are removed from the caller's list,
 * so whatever remains can be passed to child models or reported as invalid. Parsed and raw values
 * are stored per enum member.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.SharePointOnline.Actions.Upload {

    internal abstract class ModelBase<TObjectFields> where  TObjectFields: Enum
    {
        /// <summary>
        /// The index read from the key, such as 2 for "[2]"; Workflow sorts its parameters by it.
        /// </summary>
        private readonly int _keyNumber;
        private readonly ILogger _logger;
        private readonly Dictionary<TObjectFields, object> _fieldValues;
        private readonly Dictionary<TObjectFields, string> _rawFieldValues;

        internal ModelBase(int keyNumber, ILogger logger) {
            _keyNumber = keyNumber;
            _fieldValues = new Dictionary<TObjectFields, object>();
            _rawFieldValues = new Dictionary<TObjectFields, string>();
            _logger = logger;
        }
        
        protected void ParseAndRemoveFields(List<FieldValue> fieldValues) {
            
            // Walks backwards so RemoveAt only shifts entries that were already visited.
            for (var i = fieldValues.Count()-1; i>=0; i--) {
                var field = fieldValues[i];
                // Peek leaves the key segment in the queue.
                var key = field.Keys.Peek();
                
                if (PriraTor.WebApps.Connectors.Common.EnumUtil.TryGetValue((string?) key, out TObjectFields objectField)) {
                    AddFieldValue(objectField!, field);
                    fieldValues.RemoveAt(i);
                }
               
            }
            
        }
        
        internal int KeyNumber => _keyNumber;

        internal Dictionary<TObjectFields, Object> FieldValues => _fieldValues;

        internal void AddFieldValue(TObjectFields objectField, FieldValue fieldValue) {
            
            AddFieldValue(objectField, fieldValue.FieldName, fieldValue.RawValue, fieldValue.Value);
            
        }
        
        internal void AddFieldValue(TObjectFields objectField, string? fieldName, string? textValue, object? parsedValue) {
            _logger.LogDebug($"Added object field: SourceField='{fieldName}'; Value='{textValue}'");
            // Dictionary.Add throws if the same enum field appears twice in one model.
            _fieldValues.Add(objectField, parsedValue!);
            _rawFieldValues.Add(objectField, textValue!);
        }
        
        
    }
}
