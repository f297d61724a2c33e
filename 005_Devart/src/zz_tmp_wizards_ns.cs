namespace Devart.SytaTor.Wizards { class ZzTmp {} }
