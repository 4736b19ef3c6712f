/*
 * MediatR request answered with an ApproveFormResponse, carrying a form id and the posted form
 * fields. Actions lists four action strings, and ActionKey holds the field key that names the
 * chosen action.
 */
using MediatR;
using Microsoft.Extensions.Primitives;
using System;
using System.Collections.Generic;

namespace PriraTor.WebApps.App.Forms.API.Requests
{
  
    public class ApproveFormRequest : IRequest<ApproveFormResponse>
    {
        public struct Actions
        {
            public const string Approve = "approve";
            public const string Reject = "reject";
            public const string Delete = "delete";
            public const string Cancel = "cancel";
        }

        public const string ActionKey = "norvetra.action"; 

        public Guid FormId { get; }

        /// <summary>
        /// Each key maps to a StringValues, so one field name can carry zero, one or several string
        /// values.
        /// </summary>
        public IEnumerable<KeyValuePair<string, StringValues>> Form { get; }

        public ApproveFormRequest(Guid formId, IEnumerable<KeyValuePair<string, StringValues>> form)
        {
            FormId = formId;
            Form = form;
        }
    }
}
