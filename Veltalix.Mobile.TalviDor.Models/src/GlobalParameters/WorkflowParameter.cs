/*
 * Mutable holder for a code and a state string, neither validated.
 */
using System;

namespace Veltalix.Mobile.TalviDor.Models.GlobalParameters
{
    public class WorkflowParameter
    {
        public String Code { get; set; }
        public String State { get; set; }
    }
}
