namespace Therefore.API { }
