/*
 * Declares two event handler delegates with the standard sender and EventArgs signature.
 */
using System;

namespace PriraTor.Connectors.Laserfiche.Controls
{
    public delegate void RemoveRequestedEventHandler(object sender, EventArgs e);
    public delegate void ValueChangedEventHandler(object sender, EventArgs e);
}
