/*
 * Declares the single callback signature that passes an error message as a string.
 */
using System;
using Core.Logic.XPAHandler.Data;
using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Econ.Core.Logic.MetaImport.Pb0v00;
using System.Xml.Schema;
using Jalvetia.Econ.Core.Comm;


namespace Core.Logic.XPAHandler.Logic
{
  public delegate void XpaErrorMessageEvent(String aMessage);
}
