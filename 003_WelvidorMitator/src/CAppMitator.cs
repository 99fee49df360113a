/*
 * Builds the Mitator ribbon panel when Revit starts. OnStartup sets a process environment variable
 * if it is unset, creates the "Mitator" panel or reuses one of that name, and adds a push button
 * for the clipboard command. It also adds a pulldown holding eight product-storage commands, each
 * bound by full type name to a class in this assembly. Button images come from resources embedded
 * in the same assembly. OnShutdown does nothing.
 */
using Autodesk.Revit.UI;
using System;
using System.Drawing;
using System.Linq;

namespace Welvidor.Mitator
{
    /// <summary>
    /// Revit add-in entry point that builds the Mitator ribbon panel with one push button and a
    /// pulldown of product-storage commands.
    /// </summary>
    public class CAppMitator : IExternalApplication
    {
        public virtual Result OnStartup(UIControlledApplication app)
        {
            Type Class = this.GetType(); //henter Type af den aktuelle klasse

            bool isQdrawWndClassNameUnset = false;
            // Whitespace counts as unset, so only a missing, empty or blank value is replaced; a
            // value already present in the Revit process is kept.
            isQdrawWndClassNameUnset = string.IsNullOrWhiteSpace(Environment.GetEnvironmentVariable("QDRAW_WNDCLASSNAME"));
            if (isQdrawWndClassNameUnset == true)
            {
                // With no target given, the change lasts only for this Revit process and is
                // inherited by processes it starts afterwards.
                Environment.SetEnvironmentVariable("QDRAW_WNDCLASSNAME", "QDRAW_WND_MITATOR");
            }

            // Its file location is passed to every push button, so Revit loads each command class
            // from this same DLL; it is also the source of every embedded image.
            System.Reflection.Assembly assembly = Class.Module.Assembly;

            //**********************************************************************
            // Stays null if creation fails and no panel named "Mitator" is found in the loop
            // below.
            RibbonPanel ribbonPanel = null;
            try
            {
                //try to create a new panel, if it already exists then we take that panel. That makes sure we don't get an exception every time we open revit, because the panel already exists
                ribbonPanel = app.CreateRibbonPanel("Mitator");
            }
            catch (Autodesk.Revit.Exceptions.ArgumentException ex)
            {
                // Reached only when creation threw; the loop keeps the last panel whose name
                // equals "Mitator" exactly, with case counting.
                foreach (RibbonPanel t in app.GetRibbonPanels())
                {
                    if (t.Name.Equals("Mitator"))
                    {
                        ribbonPanel = t;
                    }
                }
            }

            // The fourth argument must be the namespace-qualified name of an IExternalCommand
            // class in this assembly, and the first, the internal button name, must be unique on
            // the panel.
            PushButton button_AddFromHIT = (PushButton)ribbonPanel.AddItem(new PushButtonData("AddFromHIT", "Add from HIT", assembly.Location, "Welvidor.Mitator.CAddFromHIT"));
            // Image names must match the embedded resource names exactly as written, spaces
            // included; the 16-pixel image is the small icon and the 32-pixel one the large icon.
            button_AddFromHIT.Image = Welvidor.RevitCommonUtils.StaticUtils.GetEmbeddedImage(assembly, "Add from HIT16x16.png");
            button_AddFromHIT.LargeImage = Welvidor.RevitCommonUtils.StaticUtils.GetEmbeddedImage(assembly, "Add from HIT32x32.png");
            button_AddFromHIT.ToolTip = "Add product from HIT";
            button_AddFromHIT.LongDescription = "Add selected product from Mitator HIT to Revit project.";
            button_AddFromHIT.ToolTipImage = Welvidor.RevitCommonUtils.StaticUtils.GetEmbeddedImage(assembly, "mitator_logo.png");

            // A pulldown has no command of its own; it only groups the push buttons added to it
            // below.
            var pulldownButtonData = new PulldownButtonData("MitatorProductStorage", "Product Storage");
            PulldownButton button_ProductStorage = (PulldownButton)ribbonPanel.AddItem(pulldownButtonData);
            button_ProductStorage.Image = Welvidor.RevitCommonUtils.StaticUtils.GetEmbeddedImage(assembly, "Product Storage16x16.png");
            button_ProductStorage.LargeImage = Welvidor.RevitCommonUtils.StaticUtils.GetEmbeddedImage(assembly, "Product Storage32x32.png");
            button_ProductStorage.ToolTip = "Add product via Mitator Product Storage";
            button_ProductStorage.LongDescription = "Product Storage is a selection tool that makes the selection of the Mitator products quick and simple.";
            button_ProductStorage.ToolTipImage = Welvidor.RevitCommonUtils.StaticUtils.GetEmbeddedImage(assembly, "mitator_logo.png");

    
            // Each entry names its command class by full type name in this assembly, and only a
            // LargeImage is set for these entries.
            PushButtonData button_ProductStorage_Supply = new PushButtonData("dSupplyType", "Supply air", assembly.Location, "Welvidor.Mitator.CdSupplyType");
            var button_ProductStorageDrop_Supply = button_ProductStorage.AddPushButton(button_ProductStorage_Supply);
            button_ProductStorageDrop_Supply.LargeImage = Welvidor.RevitCommonUtils.StaticUtils.GetEmbeddedImage(assembly, "supply_air_device32x32.png");

            PushButtonData button_ProductStorage_Extract = new PushButtonData("dExtractType", "Extract air", assembly.Location, "Welvidor.Mitator.CdExtractType");
            var button_ProductStorageDrop_Extract = button_ProductStorage.AddPushButton(button_ProductStorage_Extract);
            button_ProductStorageDrop_Extract.LargeImage = Welvidor.RevitCommonUtils.StaticUtils.GetEmbeddedImage(assembly, "Extract air 32.png");

            PushButtonData button_ProductStorage_CoolingBeam = new PushButtonData("CoolingBeamType", "Chilled Beam", assembly.Location, "Welvidor.Mitator.CCoolingBeamType");
            var button_ProductStorageDrop_CoolingBeam = button_ProductStorage.AddPushButton(button_ProductStorage_CoolingBeam);
            button_ProductStorageDrop_CoolingBeam.LargeImage = Welvidor.RevitCommonUtils.StaticUtils.GetEmbeddedImage(assembly, "chilled_beams_32x32.png");

            PushButtonData button_ProductStorage_FlowDamper = new PushButtonData("dFlowDamperType", "Air flow damper", assembly.Location, "Welvidor.Mitator.CdFlowDamperType");
            var button_ProductStorageDrop_FlowDamper = button_ProductStorage.AddPushButton(button_ProductStorage_FlowDamper);
            button_ProductStorageDrop_FlowDamper.LargeImage = Welvidor.RevitCommonUtils.StaticUtils.GetEmbeddedImage(assembly, "air_flow_damper32x32.png");

            PushButtonData button_ProductStorage_FireDamper = new PushButtonData("dFireDamperType", "Fire damper", assembly.Location, "Welvidor.Mitator.CdFireDamperType");
            var button_ProductStorageDrop_FireDamper = button_ProductStorage.AddPushButton(button_ProductStorage_FireDamper);
            button_ProductStorageDrop_FireDamper.LargeImage = Welvidor.RevitCommonUtils.StaticUtils.GetEmbeddedImage(assembly, "fire_damper_32x32.png");

            PushButtonData button_ProductStorage_Outdoor = new PushButtonData("dOutdoorType", "Outdoor supply air", assembly.Location, "Welvidor.Mitator.CdOutdoorType");
            var button_ProductStorageDrop_Outdoor = button_ProductStorage.AddPushButton(button_ProductStorage_Outdoor);
            button_ProductStorageDrop_Outdoor.LargeImage = Welvidor.RevitCommonUtils.StaticUtils.GetEmbeddedImage(assembly, "outdoor_supply_air_device_32x32.png");

            PushButtonData button_ProductStorage_Exhaust = new PushButtonData("dExhaustType", "Outdoor exhaust air", assembly.Location, "Welvidor.Mitator.CdExhaustType");
            var button_ProductStorageDrop_Exhaust = button_ProductStorage.AddPushButton(button_ProductStorage_Exhaust);
            button_ProductStorageDrop_Exhaust.LargeImage = Welvidor.RevitCommonUtils.StaticUtils.GetEmbeddedImage(assembly, "outdoor_exhaust_air_device_32x32.png");

            PushButtonData button_ProductStorage_OtherComponent = new PushButtonData("dOtherComponentType", "Other duct component", assembly.Location, "Welvidor.Mitator.CdOtherComponentType");
            var buttonDrop_ProductStorage_OtherComponent = button_ProductStorage.AddPushButton(button_ProductStorage_OtherComponent);
            buttonDrop_ProductStorage_OtherComponent.LargeImage = Welvidor.RevitCommonUtils.StaticUtils.GetEmbeddedImage(assembly, "Other duct component 32.png");

            //**********************************************************************
            
            return Result.Succeeded;
        }

        //***************
        public virtual Result OnShutdown(UIControlledApplication app)
        {
            // Nothing is held between startup and shutdown, so there is nothing to release.
            return Result.Succeeded;
        }
    }
}
