[Setup]
MongoDbServer1=mongo1.example.com:27017
MongoDbReplicaSetName=rs0
MongoDbUsername=apitest
MongoDbPassword=SampleDbPassword
